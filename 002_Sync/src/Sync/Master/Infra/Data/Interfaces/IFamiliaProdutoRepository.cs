/*
 * Data-access contract listing all product families or those matching one id.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IFamiliaProdutoRepository
{
    Task<List<FamiliaProdutoOutputDTO>> Buscar();
    Task<List<FamiliaProdutoOutputDTO>> BuscarPor(int id);
}
