/*
 * Holds one breakage row for a store: value, store nickname, product description, supplier code
 * and name, and reason. Unlike the loss row, it has no Tipo member.
 */
namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Breakage value at cost (quebra) per store.
    /// </summary>
    public class EstoqueQuebraDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
        public string LojaApelido { get; set; }
        public int ProdutoId { get; set; }
        public string DescricaoProduto { get; set; }
        public int FornecedorCodigo { get; set; }
        public string FornecedorNome { get; set; }
        public string Motivo { get; set; }
    }
}
