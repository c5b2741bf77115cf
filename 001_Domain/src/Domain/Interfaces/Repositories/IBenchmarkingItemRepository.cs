/*
 * Looks up one BenchmarkingItem by its benchmarking id and an int metroQuadrado value.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IBenchmarkingItemRepository : IRepositoryBase<BenchmarkingItem>
{
    Task<BenchmarkingItem> BuscarPor(int benchmarkingId, int metroQuadrado);
}
