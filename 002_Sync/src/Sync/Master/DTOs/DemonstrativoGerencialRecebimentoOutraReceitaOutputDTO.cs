namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for another revenue entry, with an optional supplier, a description,
    /// DataEmissao, a decimal Valor and Observacao.
    /// </summary>
    public class DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        /// <summary>
        /// Null when no supplier is linked.
        /// </summary>
        public int? Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public string Descricao { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal Valor { get; set; }
        public string Observacao { get; set; }
    }
}
