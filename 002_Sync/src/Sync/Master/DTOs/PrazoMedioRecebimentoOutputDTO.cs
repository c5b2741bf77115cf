namespace Sync.Master.DTOs
{
    /// <summary>
    /// Average receiving term per store, in whole days.
    /// </summary>
    public class PrazoMedioRecebimentoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int PrazoMedio { get; set; }
    }
}
