namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Average days between a supplier's order and its delivery.
    /// </summary>
    public class TempoEntregaFornecedorDTO
    {
        public int FornecedorId { get; set; }
        public int TempoEntrega { get; set; }
    }
}
