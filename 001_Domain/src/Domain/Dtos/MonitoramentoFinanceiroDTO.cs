namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Day balances of the financial monitoring; the UI names its grid fields after these members.
/// </summary>
public class MonitoramentoFinanceiroDTO
{
    public decimal SaldoDia { get; set; }

    public decimal SaldoAcumulado { get; set; }
}
