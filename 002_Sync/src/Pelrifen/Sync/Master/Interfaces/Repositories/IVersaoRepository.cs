/*
 * Declares one asynchronous query that takes no filter and returns a list of Versao entities.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories
{
    public interface IVersaoRepository
    {
        Task<List<Versao>> Buscar();
    }
}
