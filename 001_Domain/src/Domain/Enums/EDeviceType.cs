/*
 * Numbers device kinds explicitly from 0 to 9. The later names are aliases that share those
 * numbers, so Ios equals iOS and Web equals Portal.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EDeviceType
    {
        Unknown = 0,
        Portal = 1,
        Android = 2,
        iOS = 3,
        Windows = 4,
        MacOS = 5,
        Linux = 6,
        Sync = 7,
        VRMaster = 8,
        Time = 9,
        // Other spellings the UI uses.
        Ios = iOS,
        Macos = MacOS,
        VrMaster = VRMaster,
        Web = Portal,
        SyncOnLine = Sync,
        Sincronizador = Sync
    }
}
