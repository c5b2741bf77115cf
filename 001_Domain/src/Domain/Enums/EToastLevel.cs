namespace Pelrifen.Domain.Enums;

/// <summary>
/// Level of a toast. The callers spell the levels in several ways; each spelling is an alias of one of the four
/// levels that the notification component styles.
/// </summary>
public enum EToastLevel
{
    Information,
    Success,
    Warning,
    Error,
    Info = Information,
    Response = Success, SUCCESS = Success, success = Success, Sucesso = Success, sucesso = Success,
    Aviso = Warning, warning = Warning,
    ERROR = Error, error = Error, Erro = Error, Danger = Error, danger = Error
}
