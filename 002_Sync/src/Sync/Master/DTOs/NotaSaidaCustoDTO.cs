namespace Sync.Master.DTOs
{
    /// <summary>
    /// A row per store, supplier and product with exit and return values and opening and closing
    /// stock values, plus LojaApelido, ProdutoId, MercadologicoId and RelatorioConta.
    /// </summary>
    public class NotaSaidaCustoDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public int Id_Produto { get; set; }
        public decimal ValorSaida { get; set; }
        public decimal ValorDevolucao { get; set; }
        public string LojaApelido { get; set; }
        public int ProdutoId { get; set; }
        public int MercadologicoId { get; set; }
        public string RelatorioConta { get; set; }
        public decimal ValorEstoqueInicial { get; set; }
        public decimal ValorEstoqueFinal { get; set; }
    }
}
