/*
 * Extends IRepositoryBase<Benchmarking> with GerarId, which yields an int, plus writes that return
 * a plain Task with no result. Reads go by id, by nullable municipioId and estadoId, or by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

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
        /// <summary>
        /// Both parameters are nullable, so either one may be passed as null.
        /// </summary>
        Task<Benchmarking> BuscarPor(int? municipioId, int? estadoId);
        Task<ICollection<BenchmarkingOutputDTO>> BuscarTodos(string status);
    }
}
