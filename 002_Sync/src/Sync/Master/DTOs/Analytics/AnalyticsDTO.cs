namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// The dashboard blocks as AnalyticsAppService.GetReports notifies them, with the filter's
    /// connection ids that receive the details, the end of the run and the progress.
    /// </summary>
    public class AnalyticsDTO : Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO
    {
        public string ConnectionIdNotifyDetalhes { get; set; }
        public string ConnectionIdNotifyFimFetch { get; set; }
        public string ConnectionIdNotifyProgresso { get; set; }
    }
}
