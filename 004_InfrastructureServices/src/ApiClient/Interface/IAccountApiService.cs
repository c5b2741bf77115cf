/*
 * Contract for account calls: four PostAsync overloads chosen by argument type plus
 * PostForgotAsync; three return token DTOs and two return ApiResponseDTO<bool>.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IAccountApiService
{
	Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(LoginDTO login);
	Task<ApiResponseDTO<TokenDTO>> PostAsync(LoginKeyDTO loginKeyDto);
	Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(int empresaId, int deviceType);
	Task<ApiResponseDTO<bool>> PostAsync(UsuarioCreateDTO usuarioCreateDto);
	Task<ApiResponseDTO<bool>> PostForgotAsync(LoginForgotDTO loginForgotDto);
}
