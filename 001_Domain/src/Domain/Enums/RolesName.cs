namespace Pelrifen.Domain.Enums;

/// <summary>
/// Role names as constants, for attributes.
/// </summary>
public static class RolesName
{
    public const string SysAdmin = "SysAdmin";
}
