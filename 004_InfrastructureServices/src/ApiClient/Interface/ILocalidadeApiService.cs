/*
 * Declares async location lookups: countries, states by paisId and municipalities by estadoId.
 * Each lookup returns a collection of entities.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface ILocalidadeApiService
{ 
	Task<ApiResponseDTO<ICollection<Pais>>> GetPaisesAsync();
	Task<ApiResponseDTO<ICollection<Estado>>> GetEstadosAsync(int paisId);
	Task<ApiResponseDTO<ICollection<Municipio>>> GetMunicipiosAsync(int estadoId);
}
