namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for one net amount on a due date, whose kind is given by a Tipo of type
    /// Sync.Master.Enums.ETipoFinanceiro.
    /// </summary>
    public class MovimentoFinanceiroOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public Sync.Master.Enums.ETipoFinanceiro Tipo { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
