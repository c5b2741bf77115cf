/*
 * Asynchronous contract for MetricaDiaria entities, looked up by empresaId with an orcamentoId,
 * with an orcamentoId and a dia, or with a lojasId list over a day range.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMetricaDiariaRepository
    {
        Task Incluir(MetricaDiaria metricaDiaria);
        Task Incluir(ICollection<MetricaDiaria> metricasDiarias);
        Task Alterar(MetricaDiaria metricaDiaria);
        Task<bool> Existe(int empresaId, int orcamentoId);
        /// <summary>
        /// This second Existe overload adds a dia argument to the empresaId and orcamentoId pair.
        /// </summary>
        Task<bool> Existe(int empresaId, int orcamentoId, DateTime dia);
        Task<ICollection<MetricaDiaria>> BuscarPor(int empresaId, int orcamentoId);
        /// <summary>
        /// Takes lojasId and a diaInicial to diaFinal range instead of an orcamentoId.
        /// </summary>
        Task<ICollection<MetricaDiaria>> BuscarPor(int empresaId, List<int> lojasId, DateTime diaInicial, DateTime diaFinal);
    }
}
