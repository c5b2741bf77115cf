/*
 * Holds the outcome of one report query: the report code, the query's start and end times, a
 * success flag, an optional message and an optional JSON string.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos.Controller;

public class ControllerDTO
{
    public EControllerReports ReportCode { get; set; }
    public DateTime StartQueryTime { get; set; }
    public DateTime EndQueryTime { get; set; }
    public bool IsSuccess { get; set; }
    public string? Message { get; set; }
    /// <summary>
    /// Stays a raw string, so each consumer deserializes it into whatever shape the report code
    /// implies.
    /// </summary>
    public string? JsonValue { get; set; }

}
