/*
 * Declares async reads of supplier payables: gerencial and financeiro reports per store, flow and
 * movement rows, and average payment terms. The date type arrives as a string in the per-store
 * reports and as the ETipoData enum in the multi-store flow query.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPagarFornecedorRepository
    {
        Task<List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>> BuscarGerencialPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);

        Task<List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// The two BuscarPor overloads differ in scope. One takes a store list with ETipoData; the
        /// other takes one store with a tipo string and returns MovimentoFinanceiroOutputDTO rows.
        /// </summary>
        Task<List<FluxoFinanceiroSaidaDTO>> BuscarPor(List<int> id_lojas, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal);

        Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, string tipo, DateTime dataInicial, DateTime dataFinal);

        Task<List<PrazoMedioPagamentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);

        Task<Collection<PrazoMedioPagamentoFornecedorDTO>> BuscarPrazoMedioPagamentoFornecedoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
    }
}
