namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Sales block of the Metas dashboard: net sale, gross margin, coupons and the goal.
/// </summary>
public class MetasVendaDTO
{
    public decimal VlrCmvPrvVenLiq { get; set; }
    public decimal VlrCmVenLiq { get; set; }
    public decimal PercentualCmvCmv { get; set; }
    public int Cupon { get; set; }
    public int Meta { get; set; }
    public decimal AtingidoPercentual { get; set; }
    public decimal FaltaAtingir { get; set; }
    public List<VendaCustoDTO> ListaVenda { get; set; }
}
