/*
 * Holds a start time, a calculation start time, and two elapsed-time strings that both start as
 * "00:00".
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class AnalyticsInOutTimeDTO
{
    public DateTime StartTime { get; set; }

    public DateTime CalculoTempoInicial { get; set; }

    public string CalculoTempo { get; set; } = "00:00";

    public string CalculoTempoFinal { get; set; } = "00:00";

}
