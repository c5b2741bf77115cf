/*
 * A per-store row with a due date and decimal Valor, abatement, surcharge and net amounts; it
 * carries no party id.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
