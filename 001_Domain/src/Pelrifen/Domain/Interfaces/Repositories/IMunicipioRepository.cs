/*
 * Municipio lookup contract that inherits Dispose and adds a query by state id.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IMunicipioRepository : IRepositoryBase<Municipio>
{
    Task<ICollection<Municipio>> BuscarPor(int estadoId);
}
