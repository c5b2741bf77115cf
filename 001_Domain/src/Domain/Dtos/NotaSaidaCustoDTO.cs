namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Goods-out row of the Metas dashboard; it shares the goods-in shape, the exit value is ValorEntrada.
/// </summary>
public class NotaSaidaCustoDTO : Analytics.NotaEntradaCustoDTO
{
    public decimal ValorSaida { get => ValorEntrada; set => ValorEntrada = value; }
}
