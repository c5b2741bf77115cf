/*
 * Repository contract for suppliers, returning all of them or those matching an id as a nullable
 * list.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IFornecedorRepository
{
    Task<List<FornecedorOutputDTO>?> Buscar();
    Task<List<FornecedorOutputDTO>?> BuscarPor(int id);
}
