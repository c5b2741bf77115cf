/*
 * Data-access contract listing all suppliers or those matching one id.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IFornecedorRepository
{
    Task<List<FornecedorOutputDTO>> Buscar();
    Task<List<FornecedorOutputDTO>> BuscarPor(int id);
}
