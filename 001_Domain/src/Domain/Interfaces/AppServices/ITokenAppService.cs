/*
 * Synchronous token generation: one overload for a user with an optional empresaId, one for an
 * EmpresaKey, both taking a deviceCode.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITokenAppService
    {
        TokenDTO GenerateToken(UsuarioTokenDTO usuarioDto, int? empresaId, int deviceCode);
        TokenDTO GenerateToken(EmpresaKey empresakey, int deviceCode);
    }
}
