namespace Sync.Master.DTOs
{
    /// <summary>
    /// Has exactly the same fields as the daily sale-cost row; nothing in the type limits Data to a
    /// month.
    /// </summary>
    public class MonitoramentoOrcamentoVendaCustoMesOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
