/*
 * Contract for Empresa records: insert a list, update one, and look up all of them or those
 * matching a list of ids. Get returns EmpresaLojaOutputDTO items wrapped in an API response.
 */
using System.Collections.Generic;
using Pelrifen.Domain.Models;
using Pelrifen.Domain.Entities;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IEmpresaAppService
{
    Task<bool> Incluir(List<Empresa>? empresas);
    Task<bool> Alterar(Empresa? empresa);
    Task<List<Empresa>?> Buscar();
    Task<List<Empresa>?> BuscarPor(List<int> ids);
    Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Get();
}
