/*
 * A per-store row keyed by Id_Pessoa and RazaoSocial, with a due date, four decimal amounts and
 * Observacao, all stored exactly as set.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Pessoa { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
