/*
 * Declares read-only lookups down a location hierarchy: all Pais entries, then the Estado entries
 * for a paisId, then the Municipio entries for an estadoId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ILocalidadeApiService
    {
        #region [Get]
        Task<ApiResponseDTO<ICollection<Pais>>> GetPaisesAsync();
        Task<ApiResponseDTO<ICollection<Estado>>> GetEstadosAsync(int paisId);
        Task<ApiResponseDTO<ICollection<Municipio>>> GetMunicipiosAsync(int estadoId);
        #endregion
    }
}
