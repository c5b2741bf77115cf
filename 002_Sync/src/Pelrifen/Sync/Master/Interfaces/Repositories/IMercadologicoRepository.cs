/*
 * Async read contract for mercadologico data, with every overload returning a list of
 * MercadologicoOutputDTO.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IMercadologicoRepository
{
    Task<List<MercadologicoOutputDTO>> BuscarPor(int id);
    Task<List<MercadologicoOutputDTO>> Buscar();
    Task<List<MercadologicoOutputDTO>> Buscar(int nivel);
    /// <summary>
    /// The overloads differ only in their arguments: an id, nothing, nivel alone, or an id list
    /// together with nivel.
    /// </summary>
    Task<List<MercadologicoOutputDTO>> Buscar(List<int> mercadologicosId, int nivel);
}
