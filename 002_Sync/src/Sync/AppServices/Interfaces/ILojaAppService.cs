/*
 * Contract for store lookups: a plain list, or company-and-store output filtered by a status
 * string and wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;
using Sync.Master.DTOs;

namespace Sync.AppServices.Interfaces;

public interface ILojaAppService
{
    Task<List<LojaOutputDTO>> Buscar();
    Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Buscar(string status);
}
