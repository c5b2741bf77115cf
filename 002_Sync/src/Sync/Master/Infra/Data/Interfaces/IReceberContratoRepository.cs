/*
 * Declares async contract receivable reads: gerencial and financeiro reports, plus per-store
 * movement rows.
 */
using Sync.Master.DTOs;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberContratoRepository
    {
        /// <summary>
        /// The gerencial and financeiro reads take no store id, unlike BuscarPor below.
        /// </summary>
        Task<List<DemonstrativoGerencialRecebimentoContratoOutputDTO>> BuscarGerencialPor
        (
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO>> BuscarFinanceiroPor
        (
            string tipoData,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor
        (
            int id_loja,
            DateTime dataInicial,
            DateTime dataFinal
        );
    }
}
