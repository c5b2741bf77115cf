/*
 * Declares Benchmarking operations. Writes take the caller's UserAuthDTO and return bool. Reads
 * return the entity by id, a BenchmarkingItem by empresaId, lojaId and metroQuadrado, or output
 * DTOs filtered by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IBenchmarkingAppService : IAppServiceBase<Benchmarking>
    {
        Task<bool> Incluir(Benchmarking benchmarking, UserAuthDTO userAuth);

        Task<bool> Alterar(Benchmarking benchmarking, UserAuthDTO userAuth);

        Task<bool> Excluir(int id, UserAuthDTO userAuth);

        Task<Benchmarking> BuscarPor(int id);

        Task<BenchmarkingItem> BuscarPor(int empresaId, int lojaId, int metroQuadrado);

        Task<ICollection<BenchmarkingOutputDTO>> BuscarTodos(string status);
    }
}
