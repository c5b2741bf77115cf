namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Losses (or breakage) block of the Metas dashboard: total value, per product and per reason.
/// </summary>
public class MetasPerdaQuebraDTO
{
    public decimal TotalEmValor { get; set; }
    public decimal Total { get; set; }
    public decimal PercentualPerdaVenda { get; set; }
    public decimal FaltaAtingir { get; set; }
    public List<EstoquePerdaDTO> Produtos { get; set; }
    public List<EstoquePerdaMotivoDTO> Motivos { get; set; }
    public List<AnaliseLojaDTO> ListaLoja { get; set; } = [];
}
