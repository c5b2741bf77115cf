namespace Pelrifen.Domain.Dtos;

/// <summary>
/// The token as the account routes return it to the UI and the Sync: the same fields as <see cref="TokenDTO"/>.
/// </summary>
public class TokenOutputDTO : TokenDTO
{
}
