/*
 * Holds returned sales for a store and product: returned quantity, total value and taxed cost,
 * plus a separate Valor member.
 */
namespace Sync.Master.DTOs
{
    /// <summary>
    /// Sales returns value per store.
    /// </summary>
    public class VendaDevolucaoDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
        public int ProdutoId { get; set; }
        public decimal QuantidadeDevolvida { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal CustoComImposto { get; set; }
    }
}
