namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row that pairs a decimal ValorTaxa with a decimal TaxaPrevista for one
    /// DataEmissao; nothing here compares the two.
    /// </summary>
    public class DemonstrativoGerencialRecebimentoTaxaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal ValorTaxa { get; set; }
        public decimal TaxaPrevista { get; set; }
    }
}
