namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Holds the outcome of one report query, with its timing and a serialized payload.
/// </summary>
public class AnalyticsDTO
{
    public int ReportCode { get; set; }

    public DateTime StartQueryTime { get; set; }

    public DateTime EndQueryTime { get; set; }

    public bool IsSuccess { get; set; }

    public string? Message { get; set; }

    /// <summary>
    /// Result carried as JSON text; left null when absent.
    /// </summary>
    public string? JsonValue { get; set; }
}
