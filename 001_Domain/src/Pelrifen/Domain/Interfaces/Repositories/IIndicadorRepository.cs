/*
 * Declares storage for Indicador entities addressed by empresaId, id and a date, with single and
 * bulk insertion, alteration and lookups.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IIndicadorRepository
    {
        Task Incluir(Indicador indicador);
        Task Incluir(ICollection<Indicador> indicadores);
        Task Alterar(Indicador indicador);
        
        /// <summary>
        /// Unlike the BuscarPor overloads, the existence check also takes a lojaid.
        /// </summary>
        Task<bool> Existe(int empresaid, int lojaid, int id, DateTime data);

        Task<Indicador> BuscarPor(int empresaId, int id, DateTime data);
        Task<ICollection<Indicador>> BuscarPor(int empresaId, List<int> ids, DateTime data);
        /// <summary>
        /// Adds a list of store ids to the multi-id overload above.
        /// </summary>
        Task<ICollection<Indicador>> BuscarPor(int empresaId, List<int> lojasId, List<int> ids, DateTime data);
    }
}
