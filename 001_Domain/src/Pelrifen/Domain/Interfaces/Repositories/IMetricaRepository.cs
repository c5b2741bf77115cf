/*
 * Declares storage for Metrica entities: insertion, alteration, an existence check by orcamentoId,
 * and lookups by orcamentoId, by store and period, or by several stores and a period.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMetricaRepository
    {
        Task Incluir(Metrica metrica);
        Task Incluir(ICollection<Metrica> metricas);
        Task Alterar(Metrica metrica);
        
        Task<bool> Existe(int empresaId, int orcamentoId);

        Task<Metrica> BuscarPor(int empresaId, int orcamentoId);
        /// <summary>
        /// Takes one lojaId and period, while the next overload takes a list of stores for the same
        /// period.
        /// </summary>
        Task<Metrica> BuscarPor(int empresaId, int lojaId, DateTime periodo);
        Task<ICollection<Metrica>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodo);
    }
}
