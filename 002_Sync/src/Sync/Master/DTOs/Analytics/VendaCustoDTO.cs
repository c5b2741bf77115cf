namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Sales and cost of goods read from public.venda, per store, product or merchandise level.
    /// </summary>
    public class VendaCustoDTO
    {
        public int Id_Loja { get; set; }
        public int ProdutoId { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public string Volume { get; set; } = string.Empty;
        public int MercadologicoId { get; set; }
        public string Mercadologico { get; set; } = string.Empty;
        public decimal Quantidade { get; set; }
        public decimal QuantidadeDiasVendido { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
