namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row giving cost with and without tax for one Data, together with RazaoSocial, as
    /// decimals set by the producer.
    /// </summary>
    public class DemonstrativoGerencialVendaCustoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime Data { get; set; }
        public decimal CustoComImposto { get; set; }
        public decimal CustoSemImposto { get; set; }
    }
}
