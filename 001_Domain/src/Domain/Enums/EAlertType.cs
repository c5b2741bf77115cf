/*
 * Lists the alert kinds, Success through Info, plus None.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EAlertType
    {
        Success,
        Danger,
        Warning,
        Info,
        None
    }
}
