/*
 * Holds sales figures for one store and hour: coupon and item counts, net sales, sales with offer
 * and cost with tax.
 */
namespace Pelrifen.Domain.Dtos
{
    public class VendaPdvLojaDTO
    {
        public int Id_Loja { get; set; }
        /// <summary>
        /// A plain int with no range check here, so any hour value the source sends is kept.
        /// </summary>
        public int Hora { get; set; }
        public int QuantidadeCupom { get; set; }
        public int QuantidadeItem { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
