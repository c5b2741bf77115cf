/*
 * Declares one async read that lists SegurancaRole output DTOs and takes no parameters.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface ISegurancaRoleApiService
{
	Task<ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>> GetAsync();
}
