namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Number of POS coupons (pdv.venda) per store or product.
    /// </summary>
    public class VendaCupomDTO
    {
        public int Id_Loja { get; set; }
        public int ProdutoId { get; set; }
        public int QuantidadeCupom { get; set; }
    }
}
