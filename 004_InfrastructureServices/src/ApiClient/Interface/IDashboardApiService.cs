/*
 * Contract for DashboardAcao writes and reads plus dashboard queries; GetAcaoAsync returns one
 * action by id or, with no argument, a collection of DTOs, while GetAsync takes a DashboardFilter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IDashboardApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(DashboardAcao dashboardAcao);
	Task<ApiResponseDTO<bool>> PutAsync(DashboardAcao dashboardAcao);
	Task<ApiResponseDTO<bool>> DeleteAsync(int dashboardAcaoId);
	Task<ApiResponseDTO<DashboardAcao>> GetAcaoAsync(int dashboardAcaoId);
	Task<ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>> GetAcaoAsync();
	Task<ApiResponseDTO<ICollection<DashboardOutputDTO>>> GetAsync(DashboardFilter filter);
}
