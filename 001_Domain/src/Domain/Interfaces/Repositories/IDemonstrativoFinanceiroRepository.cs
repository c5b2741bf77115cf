/*
 * Asynchronous contract that generates ids per empresaId, inserts and deletes
 * DemonstrativoFinanceiro entities, and reads them singly or as filtered output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoFinanceiroRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(DemonstrativoFinanceiro demonstrativoFinanceiro);
        Task Excluir(DemonstrativoFinanceiro demonstrativoFinanceiro);
        Task<bool> Existe(int empresaId, int Id);
        Task<DemonstrativoFinanceiro> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Filters by a lojasId list, a periodoInicial to periodoFinal range and a tipo string, in
        /// that argument order. IDemonstrativoGerencialRepository takes tipo before the dates
        /// instead.
        /// </summary>
        Task<ICollection<DemonstrativoFinanceiroOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, DateTime periodoInicial, DateTime periodoFinal, string tipo);
    }
}
