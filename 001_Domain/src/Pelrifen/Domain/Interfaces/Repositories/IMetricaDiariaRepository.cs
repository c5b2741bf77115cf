/*
 * Declares storage for MetricaDiaria entities with single and bulk insertion, alteration, and
 * lookups by orcamentoId or by stores over a day range.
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
        /// Adds a specific day to the orcamentoId existence check above.
        /// </summary>
        Task<bool> Existe(int empresaId, int orcamentoId, DateTime dia);

        Task<ICollection<MetricaDiaria>> BuscarPor(int empresaId, int orcamentoId);
        Task<ICollection<MetricaDiaria>> BuscarPor(int empresaId, List<int> lojasId, DateTime diaInicial, DateTime diaFinal);
    }
}
