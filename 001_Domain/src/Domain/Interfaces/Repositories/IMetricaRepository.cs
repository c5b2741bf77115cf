/*
 * Asynchronous contract for Metrica entities, found by empresaId with an orcamentoId, with a
 * single lojaId and periodo, or with a lojasId list and periodo.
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
        /// Returns one Metrica, while the list overload below returns a collection for the same
        /// periodo.
        /// </summary>
        Task<Metrica> BuscarPor(int empresaId, int lojaId, DateTime periodo);
        Task<ICollection<Metrica>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodo);
    }
}
