/*
 * Persistence contract for exit types per company, mirroring the entry-type contract: inserts,
 * change, delete, existence checks and lookups by id or status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ITipoSaidaRepository : IRepositoryBase<TipoSaida>
{
    Task Incluir(TipoSaida tipoSaida);
    Task Incluir(ICollection<TipoSaida> tipoSaidas);
    Task Alterar(TipoSaida tipoSaida);
    Task Excluir(TipoSaida tipoSaida);    
    Task<bool> Existe(int empresaId);
    Task<bool> Existe(int empresaId, int id);
    Task<TipoSaida?> BuscarPor(int empresaId, int id);
    Task<ICollection<TipoSaidaOutputDTO>> BuscarPor(int empresaId, string status);
}
