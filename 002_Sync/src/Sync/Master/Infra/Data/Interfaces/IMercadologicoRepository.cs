/*
 * Declares async reads of mercadologico rows by id, all rows, by nivel, or by an id list within a
 * nivel. Every overload returns a list.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IMercadologicoRepository
    {
        Task<List<MercadologicoOutputDTO>> BuscarPor(int id);

        Task<List<MercadologicoOutputDTO>> Buscar();

        Task<List<MercadologicoOutputDTO>> Buscar(int nivel);

        Task<List<MercadologicoOutputDTO>> Buscar(List<int> mercadologicosId, int nivel);
    }
}
