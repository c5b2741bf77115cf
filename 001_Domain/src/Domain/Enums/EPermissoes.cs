namespace Pelrifen.Domain.Enums;

/// <summary>
/// Permission names used in role checks (the role claim carries the member's name).
/// </summary>
public enum EPermissoes
{
    Admin,
    Config
}
