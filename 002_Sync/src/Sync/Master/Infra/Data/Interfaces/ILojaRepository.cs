/*
 * Declares async store lookups: an existence check by id, and lists for all stores, one id or
 * several ids.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface ILojaRepository
    {
        Task<bool> Existe(int id);

        Task<List<LojaOutputDTO>> Buscar();

        Task<List<LojaOutputDTO>> BuscarPor(int id);

        Task<List<LojaOutputDTO>> BuscarPor(List<int> ids);
    }
}
