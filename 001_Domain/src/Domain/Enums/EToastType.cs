/*
 * Toast severities, numbered implicitly from Info as 0 to Error as 3.
 */
namespace Pelrifen.Domain.Enums;

public enum EToastType
{
    Info,
    Success,
    Warning,
    Error
}
