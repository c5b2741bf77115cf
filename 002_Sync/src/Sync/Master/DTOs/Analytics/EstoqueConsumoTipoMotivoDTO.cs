namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Internal-use value per type (tipoconsumo).
    /// </summary>
    public class EstoqueConsumoTipoMotivoDTO
    {
        public int TipoMotivoConsumoId { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public decimal Valor { get; set; }
    }
}
