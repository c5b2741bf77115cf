/*
 * Repository contract for product families, returning all of them or those matching an id, each as
 * a nullable list.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IFamiliaProdutoRepository
{
    Task<List<FamiliaProdutoOutputDTO>?> Buscar();
    Task<List<FamiliaProdutoOutputDTO>?> BuscarPor(int id);
}
