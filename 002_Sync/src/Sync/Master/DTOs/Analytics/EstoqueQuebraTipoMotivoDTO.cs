namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Breakage value per reason (tipomotivoquebra).
    /// </summary>
    public class EstoqueQuebraTipoMotivoDTO
    {
        public int TipoMotivoQuebraId { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public decimal Valor { get; set; }
    }
}
