/*
 * Declares async notification calls: a parameterless update, a count read and a list read limited
 * by a number of days.
 */
using Pelrifen.Domain.Dtos;

namespace Infrastructure.Services.ApiClient.Interface;
public interface INotificacaoApiService
{
	Task<ApiResponseDTO<bool>> PutAsync();
	Task<ApiResponseDTO<int>> GetAsync();
	Task<ApiResponseDTO<ICollection<NotificacaoDTO>>> GetAllAsync(int dias);
}
