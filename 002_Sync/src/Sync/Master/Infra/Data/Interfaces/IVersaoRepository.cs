/*
 * Declares one asynchronous read that returns every Versao as a list.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVersaoRepository
    {
        Task<List<Versao>> Buscar();
    }
}
