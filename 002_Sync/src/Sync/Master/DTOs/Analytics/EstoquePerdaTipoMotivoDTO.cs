namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Loss value per reason (tipomotivoperda).
    /// </summary>
    public class EstoquePerdaTipoMotivoDTO
    {
        public int TipoMotivoPerdaId { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public decimal Valor { get; set; }
    }
}
