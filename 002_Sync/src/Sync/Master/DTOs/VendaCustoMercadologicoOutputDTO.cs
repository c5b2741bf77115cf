/*
 * Holds one sales row for a store, merchandise category, level and day. It carries net sales split
 * into on-offer and off-offer amounts, cost with and without tax, ICMS and PIS/COFINS debits, an
 * additional parameter value, an operational amount and a sell-out value.
 */
namespace Sync.Master.DTOs
{
    /// <summary>
    /// Sales, cost, taxes and rebate per merchandise category, store and day (VendaRepository.BuscarPor by nivel).
    /// </summary>
    public class VendaCustoMercadologicoOutputDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
        public decimal VendaSemOferta { get; set; }
        public decimal CustoComImposto { get; set; }
        public decimal CustoSemImposto { get; set; }
        public decimal IcmsDebito { get; set; }
        public decimal PisCofinsDebito { get; set; }
        public decimal ValorParametroAdicional { get; set; }
        public decimal Operacional { get; set; }
        public decimal ValorSellOut { get; set; }
    }
}
