/*
 * Declares async conveniado receivable reads: a report by tipoData string, per-store movement
 * rows, and a multi-store flow by ETipoData.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberConveniadoRepository
    {
        /// <summary>
        /// Unlike the other two overloads, this report takes no store id at all.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>> BuscarPor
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

        Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor
        (
            List<int> lojasId,
            ETipoData tipoData,
            DateTime dataInicial,
            DateTime dataFinal
        );
    }
}
