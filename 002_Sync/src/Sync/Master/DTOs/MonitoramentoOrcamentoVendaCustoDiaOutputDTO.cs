namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row of decimal net sale and cost with tax for one Id_Mercadologico and Nivel on
    /// one Data.
    /// </summary>
    public class MonitoramentoOrcamentoVendaCustoDiaOutputDTO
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
