/*
 * Declares asynchronous lookups of TipoEntradaOutputDTO rows, either all of them or those matching
 * an id, returned as a list in both cases.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface ITipoEntradaRepository
    {
        Task<List<TipoEntradaOutputDTO>> Buscar();
        Task<List<TipoEntradaOutputDTO>> BuscarPor(int id);
    }
}
