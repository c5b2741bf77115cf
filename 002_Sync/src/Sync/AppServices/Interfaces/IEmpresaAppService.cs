/*
 * Contract for company records that mixes entity operations, which return a success flag or lists,
 * with one call that wraps company-and-store output in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface IEmpresaAppService
{
    Task<bool> Incluir(List<Empresa> empresas);
    Task<bool> Alterar(Empresa empresa);
    Task<List<Empresa>> Buscar();
    Task<List<Empresa>> BuscarPor(List<int> ids);
    Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Get();
}
