/*
 * Extends IRepositoryBase<EmpresaKey> with async members that create, alter and find EmpresaKey
 * entities. They also read contract DTOs for one empresaId or for all.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IEmpresaKeyRepository : IRepositoryBase<EmpresaKey>
    {
        /// <summary>
        /// Takes no argument, unlike the GerarId members elsewhere that take an empresaId.
        /// </summary>
        Task<int> GerarId();
        Task Incluir(EmpresaKey empresaKey);
        Task Alterar(EmpresaKey empresaKey);
        Task<EmpresaKey> BuscarPor(int empresaId);
        /// <summary>
        /// Looks up by the chave string instead of by empresaId.
        /// </summary>
        Task<EmpresaKey> BuscarPor(string chave);
        Task<EmpresaKeyContratoDTO> BuscarContratoPor(int empresaId);
        Task<ICollection<EmpresaKeyContratoDTO>> BuscarTodos();
    }
}
