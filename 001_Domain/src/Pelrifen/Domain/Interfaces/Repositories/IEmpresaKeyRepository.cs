/*
 * Extends IRepositoryBase for EmpresaKey with id generation, insertion, alteration, lookups and
 * contract DTO queries.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IEmpresaKeyRepository : IRepositoryBase<EmpresaKey>
    {
        /// <summary>
        /// Takes no empresaId, unlike the GerarId methods of the other repositories.
        /// </summary>
        Task<int> GerarId();
        Task Incluir(EmpresaKey empresaKey);
        Task Alterar(EmpresaKey empresaKey);

        Task<EmpresaKey> BuscarPor(int empresaId);
        /// <summary>
        /// Looks up a key by its string value rather than by company.
        /// </summary>
        Task<EmpresaKey> BuscarPor(string chave);
        Task<EmpresaKeyContratoDTO> BuscarContratoPor(int empresaId);
        Task<ICollection<EmpresaKeyContratoDTO>> BuscarTodos();
    }
}
