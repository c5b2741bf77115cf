/*
 * Holds one dated summary row: the receivable and received amounts with their total, the Despesa
 * and Fornecedor amounts to pay and paid with their totals, the overall pay, paid and exit totals,
 * and the day's and accumulated balances.
 */
namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroResumoDTO
{
    public int Id { get; set; }
    public DateTime Data { get; set; }
    public decimal ValorReceber { get; set; }
    public decimal ValorRecebido { get; set; }
    public decimal TotalEntrada { get; set; }
    public decimal DespesaValorPagar { get; set; }
    public decimal DespesaValorPago { get; set; }
    public decimal TotalDespesa { get; set; }
    public decimal FornecedorValorPagar { get; set; }
    public decimal FornecedorValorPago { get; set; }
    public decimal TotalFornecedor { get; set; }
    public decimal TotalPagar { get; set; }
    public decimal TotalPago { get; set; }
    public decimal TotalSaida { get; set; }
    /// <summary>
    /// Both balances are plain settable values, so the code that builds consecutive rows must carry
    /// SaldoAcumulado forward from one row to the next.
    /// </summary>
    public decimal SaldoDia { get; set; }
    public decimal SaldoAcumulado { get; set; }

}
