/*
 * Declares asynchronous lookups of TipoSaidaOutputDTO rows, either all of them or those matching
 * an id, returned as a list in both cases.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface ITipoSaidaRepository
    {
        Task<List<TipoSaidaOutputDTO>> Buscar();
        Task<List<TipoSaidaOutputDTO>> BuscarPor(int id);
    }
}
