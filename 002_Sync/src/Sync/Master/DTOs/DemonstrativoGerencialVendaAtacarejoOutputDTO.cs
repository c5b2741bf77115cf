namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for one DataEmissao, with gross sale, discount, and cost with and without
    /// tax as decimals; it stores no net sale figure.
    /// </summary>
    public class DemonstrativoGerencialVendaAtacarejoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal VendaBruta { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal CustoComImposto { get; set; }
        public decimal CustoSemImposto { get; set; }
    }
}
