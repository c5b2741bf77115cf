/*
 * A per-store row tied to Id_ClienteEventual and Nome, holding a due date and decimal Valor,
 * abatement, surcharge and net amounts.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_ClienteEventual { get; set; }
        public string Nome { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
    }
}
