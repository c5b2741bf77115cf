/*
 * Declares async credito rotativo receivable reads: a per-store report, movement rows, average
 * receipt terms, and a multi-store flow.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberCreditoRotativoRepository
    {
        /// <summary>
        /// The three BuscarPor overloads are distinguished by parameters only: one store with a
        /// tipoData string, one store without it, or a store list with ETipoData.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO>> BuscarPor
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

        Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor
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
    }
}
