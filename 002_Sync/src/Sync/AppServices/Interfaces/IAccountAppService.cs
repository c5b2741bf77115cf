using Pelrifen.Domain.Dtos;

namespace Sync.AppServices.Interfaces;

/// <summary>
/// Login against the portal using a key.
/// </summary>
public interface IAccountAppService
{
    /// <summary>
    /// Método que realiza o controle de logins
    /// </summary>
    /// <param name="loginKeyDto"></param>
    /// <returns></returns>
    Task<ApiResponseDTO<TokenDTO>> Login(LoginKeyDTO loginKeyDto);
}
