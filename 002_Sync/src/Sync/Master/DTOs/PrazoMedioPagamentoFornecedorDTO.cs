namespace Sync.Master.DTOs
{
    /// <summary>
    /// Average payment term per supplier, in whole days.
    /// </summary>
    public class PrazoMedioPagamentoFornecedorDTO
    {
        public int FornecedorId { get; set; }
        public string RazaoSocial { get; set; }
        public int PrazoMedio { get; set; }
    }
}
