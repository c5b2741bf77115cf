namespace Pelrifen.Domain.Enums;

/// <summary>
/// Profile names used in role checks (the role claim carries the member's name).
/// </summary>
public enum ETipoPerfil
{
    SysAdmin
}
