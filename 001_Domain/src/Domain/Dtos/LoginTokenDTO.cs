/*
 * Result of a login: user and company identity, the issued token and its expiration as a string.
 * NomeEmpresa may be null, and DeviceCode defaults to 0.
 */
namespace Pelrifen.Domain.Dtos;

public class LoginTokenDTO
{
    public int UsuarioId { get; set; }
    public string NomeUsuario { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string Password { get; set; } = null!;
    public int EmpresaId { get; set; }
    public string? NomeEmpresa { get; set; }
    public string Token { get; set; } = null!;
    public string Expiration { get; set; } = null!;
    public int DeviceCode { get; set; } = 0;
}
