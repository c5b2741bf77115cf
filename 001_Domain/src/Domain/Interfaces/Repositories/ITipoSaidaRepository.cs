/*
 * Declares TipoSaida storage: single and bulk insert, update, delete, existence by empresa or by
 * id, and reads.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITipoSaidaRepository : IRepositoryBase<TipoSaida>
    {
        Task Incluir(TipoSaida tipoSaida);
        Task Incluir(ICollection<TipoSaida> tipoSaidas);
        Task Alterar(TipoSaida tipoSaida);
        Task Excluir(TipoSaida tipoSaida);
        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);
        /// <summary>
        /// An int second argument returns one entity, while a status string returns a DTO
        /// collection.
        /// </summary>
        Task<TipoSaida> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoSaidaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
