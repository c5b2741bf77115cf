/*
 * Declares async cheque receivable reads: a per-store report, movement rows, a multi-store flow
 * and average receipt terms.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberChequeRepository
    {
        /// <summary>
        /// The three BuscarPor overloads are resolved by parameter list alone: with a tipoData
        /// string, without it, or with a store list and ETipoData.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO>> BuscarPor
        (
            int id_loja,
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

        Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor
        (
            List<int> lojasId,
            ETipoData tipoData,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor
        (
            int id_loja,
            DateTime dataInicial,
            DateTime dataFinal
        );
    }
}
