/*
 * Async contract for Loja lookups: an existence check by int id, plus list reads returning
 * LojaOutputDTO.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface ILojaRepository
{
    Task<bool> Existe(int id);
    Task<List<LojaOutputDTO>> Buscar();
    /// <summary>
    /// The single-id overload still returns a list, so a caller must handle zero or several items.
    /// </summary>
    Task<List<LojaOutputDTO>> BuscarPor(int id);
    Task<List<LojaOutputDTO>> BuscarPor(List<int> ids);
}
