namespace Pelrifen.Domain.Enums;

/// <summary>
/// Role under which a token is asked for (Account/Active asks for one as MultiAcesso).
/// </summary>
public enum Papel
{
    MultiAcesso
}
