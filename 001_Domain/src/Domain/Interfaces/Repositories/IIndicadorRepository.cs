/*
 * Asynchronous contract for Indicador entities tied to a DateTime data argument. They are written
 * singly or as a collection and read by empresaId, ids and, optionally, lojasId.
 */
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IIndicadorRepository
    {
        Task Incluir(Indicador indicador);
        Task Incluir(ICollection<Indicador> indicadores);
        Task Alterar(Indicador indicador);
        /// <summary>
        /// Existe includes lojaid, while the single-entity BuscarPor takes only empresaId, id and
        /// data.
        /// </summary>
        Task<bool> Existe(int empresaid, int lojaid, int id, DateTime data);
        Task<Indicador> BuscarPor(int empresaId, int id, DateTime data);
        Task<ICollection<Indicador>> BuscarPor(int empresaId, List<int> ids, DateTime data);
        /// <summary>
        /// Both list parameters are List&lt;int&gt;, so lojasId must come before ids; swapping them
        /// still compiles.
        /// </summary>
        Task<ICollection<Indicador>> BuscarPor(int empresaId, List<int> lojasId, List<int> ids, DateTime data);
    }
}
