/*
 * Has the same shape as ITipoEntradaRepository but returns TipoSaidaOutputDTO lists. BuscarPor's
 * single id still yields a list that may be empty.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories
{
    public interface ITipoSaidaRepository
    {
        Task<List<TipoSaidaOutputDTO>> Buscar();

        Task<List<TipoSaidaOutputDTO>> BuscarPor(int id);
    }
}
