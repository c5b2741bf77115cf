namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Sales of a product while on offer, with its price range and selling days.
    /// </summary>
    public class VendaOfertaDTO
    {
        public int Id_Produto { get; set; }
        public string Produto { get; set; } = string.Empty;
        public decimal Quantidade { get; set; }
        public decimal TotalVendaOferta { get; set; }
        public decimal CustoComImposto { get; set; }
        public decimal PrecoMinimo { get; set; }
        public decimal PrecoMaximo { get; set; }
        public decimal PrecoMedio { get; set; }
        public int DiasEfetivosVenda { get; set; }
    }
}
