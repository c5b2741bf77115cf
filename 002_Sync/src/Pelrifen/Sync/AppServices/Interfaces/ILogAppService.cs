/*
 * Contract for reading logs from a date and time, inserting one log, and recording a description
 * with or without a routine id.
 */
using Pelrifen.Sync.Master.Entities;
using System;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ILogAppService
{
    Task<List<Log>?> BuscarPor(DateTime dataHora);
    Task<bool> Incluir(Log log);
    Task Registrar(string descricao);
    Task Registrar(int id_rotina, string descricao);
}
