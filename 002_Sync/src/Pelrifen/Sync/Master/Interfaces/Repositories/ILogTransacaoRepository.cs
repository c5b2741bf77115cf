/*
 * Async read contract for transaction logs, made of two BuscarPor overloads that differ in
 * parameters and in the DTO type they return.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface ILogTransacaoRepository
{
    /// <summary>
    /// Narrows by the id_lojas list and by the dataHora and dataHoraLimite bounds, returning
    /// LogTransacaoDTO rows.
    /// </summary>
    Task<List<LogTransacaoDTO>> BuscarPor(List<int> id_lojas, DateTime dataHora, DateTime dataHoraLimite);
    Task<List<LogTransacaoOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}
