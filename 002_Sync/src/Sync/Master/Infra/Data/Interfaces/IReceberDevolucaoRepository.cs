/*
 * Declares async devolucao receivable reads for one store and a date window, returning either
 * report rows or movement rows.
 */
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberDevolucaoRepository
    {
        /// <summary>
        /// The two overloads differ only by the tipoData string, which selects the report DTO over
        /// MovimentoFinanceiroOutputDTO.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO>> BuscarPor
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
    }
}
