/*
 * A row keyed by Id_Empresa, with RazaoSocial, a due date, four decimal amounts and free-text
 * Observacao; it has no Id_Loja field.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Empresa { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
