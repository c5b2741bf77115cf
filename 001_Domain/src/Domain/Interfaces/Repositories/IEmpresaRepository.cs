/*
 * Extends IRepositoryBase<Empresa> with async writes and many BuscarPor overloads keyed by id,
 * lojaId, cnpj, usuarioId, tipo and status. Entity results come from cnpj or from id plus lojaId,
 * and the other lookups return DTO collections.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IEmpresaRepository : IRepositoryBase<Empresa>
    {
        Task Incluir(ICollection<Empresa> empresas);
        Task Incluir(Empresa empresa);
        /// <summary>
        /// Alterar takes a replicarLogo flag along with the entity, whereas Atualizar(Empresa)
        /// takes the entity alone.
        /// </summary>
        Task Alterar(Empresa empresa, bool replicarLogo);
        Task Atualizar(Empresa empresa);
        /// <summary>
        /// The two status overloads differ only by lojaId. dataCancelamento is nullable, so null
        /// can be passed.
        /// </summary>
        Task Atualizar(int id, string status, DateTime? dataCancelamento);
        Task Atualizar(int id, int lojaId, string status, DateTime? dataCancelamento);
        Task<bool> Existe(int id, int lojaId);
        Task<bool> Existe(int id);
        Task<bool> Inativo(int id);
        Task<Empresa> BuscarPor(string cnpj);
        Task<Empresa> BuscarPor(int id, int lojaId);
        /// <summary>
        /// Both ids are nullable here, so BuscarPor(null, null, tipo, status) binds to this
        /// overload.
        /// </summary>
        Task<ICollection<EmpresaOutputDTO>> BuscarPor(int? id, int? lojaId, string tipo, string status);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status);
        /// <summary>
        /// Overloads are told apart by argument types: (id, string, int) picks this usuarioId
        /// variant, while (id, string, string) picks the tipo and status one.
        /// </summary>
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status, int usuarioId);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status, int usuarioId);
        /// <summary>
        /// A single int binds here as usuarioId, not as an Empresa id, and returns
        /// EmpresaAtivarOutputDTO items.
        /// </summary>
        Task<ICollection<EmpresaAtivarOutputDTO>> BuscarPor(int usuarioId);
    }
}
