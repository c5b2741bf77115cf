/*
 * Contract for fetching an EmpresaKey by its key string, wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IEmpresaKeyAppService
{
    Task<ApiResponseDTO<EmpresaKey>> Get(string chave);
}
