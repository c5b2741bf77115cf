/*
 * Contract for DashboardConfiguracao records: PostAsync accepts a single record or a collection,
 * PutAsync takes one, and GetAsync returns one by id or, with no argument, a collection of output
 * DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IDashboardConfiguracaoApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<DashboardConfiguracao> dashboardConfiguracoes);
	Task<ApiResponseDTO<bool>> PostAsync(DashboardConfiguracao dashboardConfiguracao);
	Task<ApiResponseDTO<bool>> PutAsync(DashboardConfiguracao dashboardConfiguracao);
	Task<ApiResponseDTO<DashboardConfiguracao>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>> GetAsync();
}
