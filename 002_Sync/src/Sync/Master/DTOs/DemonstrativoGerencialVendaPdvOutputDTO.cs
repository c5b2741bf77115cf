namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for one DataEmissao that keeps gross sale, cancelled sale and discount as
    /// separate decimals; it stores no net figure.
    /// </summary>
    public class DemonstrativoGerencialVendaPdvOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal VendaBruta { get; set; }
        public decimal VendaCancelada { get; set; }
        public decimal ValorDesconto { get; set; }
    }
}
