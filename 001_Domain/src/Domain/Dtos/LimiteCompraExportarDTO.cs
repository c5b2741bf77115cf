/*
 * Export filter for purchase limits. The store and Mercadologico id lists start empty, limits are
 * per store by default, and FonteDeDados has a fixed default text.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraExportarDTO
{
    private DateTime dataInicial;
    private DateTime dataFinal;

    public List<int> LojasId { get; set; } = new List<int>();
    public List<int> MercadologicosId { get; set; } = new List<int>();
    public bool LimitePorLoja { get; set; } = true;
    public bool CalcularSaldoMesAnterior { get; set; }
    public string FonteDeDados { get; set; } = "LORDETRA Pelrifen";
    public DateTime DataInicial
    {
        get => dataInicial;
        set => dataInicial = value;
    }
    public DateTime DataFinal
    {
        get => dataFinal;
        set => dataFinal = value;
    }
    /// <summary>
    /// Both dates default to the local time at construction. They come from two separate clock
    /// reads, so they can differ by a few ticks.
    /// </summary>
    public LimiteCompraExportarDTO()
    {
        dataInicial = PeriodoPadrao();
        dataFinal = PeriodoPadrao();
    }

    private DateTime PeriodoPadrao()
        => DateTime.Now;
}
