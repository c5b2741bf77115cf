/*
 * Declares a read of Municipio entities filtered by estadoId, plus the inherited Dispose.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMunicipioRepository : IRepositoryBase<Entities.Municipio>
    {
        Task<ICollection<Entities.Municipio>> BuscarPor(int estadoId);
    }
}
