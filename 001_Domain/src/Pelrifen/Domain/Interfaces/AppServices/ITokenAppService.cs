/*
 * Declares two synchronous GenerateToken overloads. One takes a Usuario with a nullable empresaId,
 * the other an EmpresaKey, and both take a deviceCode.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITokenAppService
    {
        TokenOutputDTO GenerateToken(Usuario usuario, int? empresaId, int deviceCode);
        TokenOutputDTO GenerateToken(EmpresaKey empresakey, int deviceCode);
    }
}
