/*
 * Repository contract for Consistencia records by one date or a date range. BuscarDataPor returns
 * a single DateTime for a 64-bit id.
 */
using Pelrifen.Sync.Master.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IConsistenciaRepository
{
    Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    Task<List<Consistencia>> BuscarPor(DateTime data);
    Task<DateTime> BuscarDataPor(Int64 id);
}
