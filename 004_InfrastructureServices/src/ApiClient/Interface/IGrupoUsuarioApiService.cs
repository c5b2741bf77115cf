/*
 * Declares async create, update and delete for GrupoUsuario, plus reads of one group by id or of a
 * list filtered by status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IGrupoUsuarioApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(GrupoUsuario grupoUsuario);
	Task<ApiResponseDTO<bool>> PutAsync(GrupoUsuario grupoUsuario);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<GrupoUsuario>> GetAsync(int id);
	Task<ApiResponseDTO<ICollection<GrupoUsuarioOutputDTO>>> GetAsync(string status);
}
