/*
 * A per-store row tied to a supplier by Id_Fornecedor and RazaoSocial, with a due date, four
 * decimal amounts and Observacao.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoVerbaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
