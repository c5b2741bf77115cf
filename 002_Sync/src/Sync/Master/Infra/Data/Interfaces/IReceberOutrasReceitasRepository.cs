/*
 * Declares asynchronous queries over a store and a date range that return lists of DTOs: two
 * demonstrativo shapes, MovimentoFinanceiroOutputDTO rows and FluxoFinanceiroEntradaDTO rows.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberOutrasReceitasRepository
    {
        /// <summary>
        /// dreDetalhaORs is passed next to the store id and dates; only this managerial query takes
        /// that flag.
        /// </summary>
        Task<List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO>> BuscarGerencialPor(int id_loja, bool dreDetalhaORs, DateTime dataInicial, DateTime dataFinal);
        Task<List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
        Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// This BuscarPor overload differs from the one above by taking a list of store ids and the
        /// ETipoData enum rather than a single id.
        /// </summary>
        Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal);
    }
}
