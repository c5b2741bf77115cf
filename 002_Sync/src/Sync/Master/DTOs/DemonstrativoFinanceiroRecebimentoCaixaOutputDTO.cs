/*
 * A per-store row with one due date and gross, deduction, surcharge and net decimal amounts;
 * ValorLiquido is stored, not computed from the others.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoCaixaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorDeducao { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
