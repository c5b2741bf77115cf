namespace Sync.Master.DTOs
{
    /// <summary>
    /// Outgoing and returned value per store, supplier and product.
    /// </summary>
    public class NotaSaidaCustoDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public int Id_Produto { get; set; }
        public decimal ValorSaida { get; set; }
        public decimal ValorDevolucao { get; set; }
    }
}
