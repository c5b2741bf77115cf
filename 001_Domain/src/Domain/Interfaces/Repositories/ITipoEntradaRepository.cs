/*
 * Declares TipoEntrada storage: single and bulk insert, update, delete, existence by empresa or by
 * id, and reads.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ITipoEntradaRepository : IRepositoryBase<TipoEntrada>
    {
        Task Incluir(ICollection<TipoEntrada> tipoEntradas);
        Task Incluir(TipoEntrada tipoEntrada);
        Task Alterar(TipoEntrada tipoEntrada);
        Task Excluir(TipoEntrada tipoEntrada);
        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);
        /// <summary>
        /// An int second argument returns one entity, while a status string returns a DTO
        /// collection.
        /// </summary>
        Task<TipoEntrada> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoEntradaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
