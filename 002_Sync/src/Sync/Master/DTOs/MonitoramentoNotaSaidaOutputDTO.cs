namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row of a dated decimal ValorSaida for one Id_Mercadologico at a given Nivel.
    /// </summary>
    public class MonitoramentoNotaSaidaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public decimal ValorSaida { get; set; }
    }
}
