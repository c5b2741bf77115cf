namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row of a single decimal Valor on one Data.
    /// </summary>
    public class MonitoramentoOrcamentoAnaliseOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }
}
