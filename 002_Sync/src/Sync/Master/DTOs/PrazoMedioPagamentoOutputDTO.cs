namespace Sync.Master.DTOs
{
    /// <summary>
    /// Holds one store's PrazoMedio as a whole int, so fractions are not kept.
    /// </summary>
    public class PrazoMedioPagamentoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int PrazoMedio { get; set; }
    }
}
