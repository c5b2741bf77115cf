namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row of a decimal ValorCompra for one Id_Mercadologico and Nivel, dated by
    /// DataEntrada rather than Data.
    /// </summary>
    public class MonitoramentoOrcamentoCompraOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime DataEntrada { get; set; }
        public decimal ValorCompra { get; set; }
    }
}
