/*
 * A mutable row for one supplier payment dated by DataEmissao, with a string NumeroDocumento,
 * decimal installment, surcharge, abatement and net amounts, and Observacao.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialPagamentoFornecedorOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public int Id_TipoEntrada { get; set; }
        public string Descricao { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorAbatimento { get; set; }
        /// <summary>
        /// Not recomputed here: if an installment of 100, a surcharge of 5 and an abatement of 10
        /// arrive with ValorLiquido 90, the 90 is kept unchanged.
        /// </summary>
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
