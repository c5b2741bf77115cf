/*
 * Contract for looking up a company key by a string value, wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface IEmpresaKeyAppService
{
    Task<ApiResponseDTO<EmpresaKey>> Get(string chave);
}
