/*
 * Declares async reads of ReceberCaixa data, split by kind of receivable. Report queries take one
 * store, an id_tiporecebivel string, a date window and a trailing tipoData string. Movement
 * queries drop tipoData and return MovimentoFinanceiroOutputDTO rows. Flow queries take a store
 * list and the ETipoData enum. Card queries also need an id_tipocartaotef.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;
using System;
using System.Collections.Generic;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberCaixaRepository
    {
        /// <summary>
        /// Here tipoData comes last, whereas the other receivable and payable repositories in this
        /// set put it before the dates.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarTipoRecebivelPor
        (
            int id_loja,
            string id_tiporecebivel,
            DateTime dataInicial,
            DateTime dataFinal,
            string tipoData
        );

        Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarOutrosPor
        (
            int id_loja,
            string id_tiporecebivel,
            DateTime dataInicial,
            DateTime dataFinal,
            string tipoData
        );

        /// <summary>
        /// The two BuscarCartaoPor overloads differ only by the trailing tipoData string, and they
        /// return different DTO types.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarCartaoPor
        (
            int id_loja,
            string id_tiporecebivel,
            int id_tipocartaotef,
            DateTime dataInicial,
            DateTime dataFinal,
            string tipoData
        );

        Task<List<MovimentoFinanceiroOutputDTO>> BuscarDinheiroPor
        (
            int id_loja,
            string id_tiporecebivel,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<MovimentoFinanceiroOutputDTO>> BuscarCarteiraDigitalPor
        (
            int id_loja,
            string id_tiporecebivel,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<MovimentoFinanceiroOutputDTO>> BuscarCartaoPor
        (
            int id_loja,
            string id_tiporecebivel,
            int id_tipocartaotef,
            DateTime dataInicial,
            DateTime dataFinal
        );

        /// <summary>
        /// The prazo medio and taxa cartao reads need only a store and dates, with no
        /// id_tiporecebivel.
        /// </summary>
        Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor
        (
            int id_loja,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>> BuscarTaxaCartaoPor
        (
            int id_loja,
            DateTime dataInicial,
            DateTime dataFinal
        );

        /// <summary>
        /// Both flow queries take ETipoData as an enum, rather than the string tipoData of the
        /// per-store methods, and both return FluxoFinanceiroEntradaDTO.
        /// </summary>
        Task<List<FluxoFinanceiroEntradaDTO>> BuscarReceberCaixaPor
        (
            List<int> lojasId,
            ETipoData tipoData,
            DateTime dataInicial,
            DateTime dataFinal
        );

        Task<List<FluxoFinanceiroEntradaDTO>> BuscarReceberCaixaCreditoDebitoPor
        (
            List<int> lojasId,
            ETipoData tipoData,
            DateTime dataInicial,
            DateTime dataFinal
        );
    }
}
