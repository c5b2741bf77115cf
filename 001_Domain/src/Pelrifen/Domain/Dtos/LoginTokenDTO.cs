/*
 * Returns a login result: user and company identity, optional credentials, the token, its
 * expiration as text, and the device code.
 */
namespace Pelrifen.Domain.Dtos;
public class LoginTokenDTO
{
    public int UsuarioId { get; set; }
    public string NomeUsuario { get; set; }
    public string? Email { get; set; }
    public string? Password { get; set; }
    public int EmpresaId { get; set; }
    public string NomeEmpresa { get; set; }
    public string Token { get; set; }
    public string Expiration { get; set; }
    public int DeviceCode { get; set; }
}
