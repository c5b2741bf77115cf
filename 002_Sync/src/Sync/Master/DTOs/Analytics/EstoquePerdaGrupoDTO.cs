/*
 * Holds a loss total for one product or merchandise level, with quantity and taxed total. Its two
 * text members start as empty strings.
 */
namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Loss per product or merchandise level.
    /// </summary>
    public class EstoquePerdaGrupoDTO
    {
        public int ProdutoId { get; set; }
        public string Descricao { get; set; } = string.Empty;
        public int MercadologicoId { get; set; }
        public string Mercadologico { get; set; } = string.Empty;
        public decimal Quantidade { get; set; }
        public decimal TotalComImposto { get; set; }
    }
}
