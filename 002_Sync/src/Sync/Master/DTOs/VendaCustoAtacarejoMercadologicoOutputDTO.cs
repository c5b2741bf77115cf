namespace Sync.Master.DTOs
{
    /// <summary>
    /// Wholesale (atacarejo) sales and cost per merchandise category, store and day.
    /// </summary>
    public class VendaCustoAtacarejoMercadologicoOutputDTO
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
