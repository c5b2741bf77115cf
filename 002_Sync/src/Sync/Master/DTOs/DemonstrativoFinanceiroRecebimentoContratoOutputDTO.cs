/*
 * A row keyed by Id_Fornecedor and RazaoSocial, with a due date and four decimal amounts; unlike
 * most sibling rows it carries no Id_Loja.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoContratoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
