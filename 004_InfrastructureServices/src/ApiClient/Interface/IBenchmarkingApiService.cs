/*
 * Contract for Benchmarking entities: writes return ApiResponseDTO<bool>, GetAsync by int id
 * returns one entity, and GetAsync by status string returns a collection of output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IBenchmarkingApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(Benchmarking benchmarking);
	Task<ApiResponseDTO<bool>> PutAsync(Benchmarking benchmarking);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<Benchmarking>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>> GetAsync(string status);
}
