namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row of dated decimal cost with tax for one Id_Mercadologico and Nivel; it has
    /// the same fields as the quebra row.
    /// </summary>
    public class MonitoramentoPerdaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
