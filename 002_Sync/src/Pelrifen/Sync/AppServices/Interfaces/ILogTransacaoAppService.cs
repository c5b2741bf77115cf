/*
 * Contract for reading transaction logs either by a sync limit date or within a date range. Each
 * variant returns a nullable list.
 */
using Pelrifen.Sync.Master.DTOs;
using System;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ILogTransacaoAppService
{
    Task<List<LogTransacaoDTO>?> BuscarPor(DateTime dataLimiteSync);
    Task<List<LogTransacaoOutputDTO>?> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}
