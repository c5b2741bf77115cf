/*
 * Carries dashboard counts: online and total sync clients and users, plus online counts for
 * portal, Android and iOS.
 */
namespace Pelrifen.Domain.Dtos.Admin;

public class LogHubDashboardDTO
{
    public int SyncOnline { get; set; }
    public int SyncTotal { get; set; }
    public int PortalOnline { get; set; }
    public int AndroidOnline { get; set; }
    public int IosOnline { get; set; }
    public int UserOnline { get; set; }
    public int UserTotal { get; set; }
}
