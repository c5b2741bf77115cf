/*
 * Benchmarking persistence. GerarId yields an int id as a step separate from Incluir, writes
 * return a plain Task, and lookups go by id or by optional municipioId and estadoId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IBenchmarkingRepository : IRepositoryBase<Benchmarking>
    {
        Task<int> GerarId();

        Task Incluir(Benchmarking benchmarking);
        Task Alterar(Benchmarking benchmarking);
        Task Excluir(int id);

        Task<bool> Existe(int id);

        Task<Benchmarking> BuscarPor(int id);
        Task<Benchmarking> BuscarPor(int? municipioId, int? estadoId);
        Task<ICollection<BenchmarkingOutputDTO>> BuscarTodos(string status);
    }
}
