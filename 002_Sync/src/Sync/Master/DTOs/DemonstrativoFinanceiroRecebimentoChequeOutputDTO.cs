/*
 * A per-store row dated by Data, with a decimal Valor and its abatement, surcharge and net
 * amounts, carried without any derivation.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoChequeOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
