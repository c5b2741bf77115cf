namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Stock values at cost (estoque) per store or product.
    /// </summary>
    public class EstoqueDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Produto { get; set; }
        public decimal SaldoEstoque { get; set; }
        public decimal SaldoTroca { get; set; }
        public decimal QuantidadeVendaMedia { get; set; }
        public string LojaApelido { get; set; }
        public int ProdutoId { get; set; }
        public int MercadologicoId { get; set; }
    }
}
