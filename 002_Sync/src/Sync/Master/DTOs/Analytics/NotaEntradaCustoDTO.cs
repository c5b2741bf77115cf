/*
 * Holds purchase-entry figures for a store and product: entry value, taxed cost, opening and
 * closing stock values and a report account text. Id_Produto and ProdutoId are separate members,
 * each set on its own.
 */
namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Purchase value (notaentrada) per store or product.
    /// </summary>
    public class NotaEntradaCustoDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Produto { get; set; }
        public decimal ValorEntrada { get; set; }
        public decimal CustoComImposto { get; set; }
        public string LojaApelido { get; set; }
        public int ProdutoId { get; set; }
        public int MercadologicoId { get; set; }
        public string RelatorioConta { get; set; }
        public decimal ValorEstoqueInicial { get; set; }
        public decimal ValorEstoqueFinal { get; set; }
    }
}
