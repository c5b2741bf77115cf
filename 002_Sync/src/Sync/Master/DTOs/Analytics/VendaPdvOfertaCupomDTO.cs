namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// A product sold in the same POS coupons as a product on offer, with how often.
    /// </summary>
    public class VendaPdvOfertaCupomDTO
    {
        public int Id_Produto { get; set; }
        public string Produto { get; set; } = string.Empty;
        public bool Oferta { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal CustoComImposto { get; set; }
        public int MaisVendido { get; set; }
    }
}
