/*
 * Carries the result of one analytics report query: report code, query start and end times, a
 * success flag with an optional message, an optional JSON payload and typed dashboard blocks. The
 * blocks have no initializers, so any block not filled stays null.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class AnalyticsDTO
{
    public int ReportCode { get; set; }

    public DateTime StartQueryTime { get; set; }

    public DateTime EndQueryTime { get; set; }

    public bool IsSuccess { get; set; }

    public string? Message { get; set; }

    public string? JsonValue { get; set; }

    /// <summary>
    /// Dashboard blocks, each filled only when its Metas flag is set on the filter.
    /// </summary>
    public MetasVendaDTO MetasVenda { get; set; }
    public List<VendaCustoDTO> MetasVendaHora { get; set; }
    public MetasVendaDTO MetasVendaDia { get; set; }
    public MetasEstoqueDTO MetasEstoque { get; set; }
    public MetasConsumoDTO MetasConsumo { get; set; }
    public MetasVendaDTO MetasReceberVerba { get; set; }
    public MetasEntradasSaidasDTO MetasEntrada { get; set; }
    public MetasEntradasSaidasDTO MetasSaida { get; set; }
    public MetasPerdaQuebraDTO MetasPerda { get; set; }
    public MetasPerdaQuebraDTO MetasQuebra { get; set; }
}
