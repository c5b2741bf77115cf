namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// What an analytics notification marks: one step, one dashboard block, or the end of all blocks.
    /// </summary>
    public enum AnalyticsNotifyTyteEnum
    {
        ItemCompleto,
        BlocoCompleto,
        AllFacthDone
    }
}
