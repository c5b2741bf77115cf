/*
 * Plain data holder with no logic; each instance is one store-and-hour row of today's receipt and
 * item counts plus decimal sales and cost totals.
 */
namespace Sync.Master.DTOs
{
    /// <summary>
    /// Today's point-of-sale figures per store and hour.
    /// </summary>
    public class VendaPdvHojeLojaOutputDTO
    {
        public int Id_Loja { get; set; }
        public int Hora { get; set; }
        public int QuantidadeCupom { get; set; }
        public int QuantidadeItem { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
