/*
 * Data-access contract for fetching bank reconciliation rows for one date.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IConciliacaoBancariaRepository
{
    Task<List<ConciliacaoBancariaDTO>> BuscarPor(DateTime data);
}
