/*
 * Extends IRepositoryBase<BenchmarkingItem> with one asynchronous lookup by benchmarkingId and an
 * int metroQuadrado.
 */
using Pelrifen.Domain.Entities;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IBenchmarkingItemRepository : IRepositoryBase<BenchmarkingItem>
    {
        Task<BenchmarkingItem> BuscarPor(int benchmarkingId, int metroQuadrado);
    }
}
