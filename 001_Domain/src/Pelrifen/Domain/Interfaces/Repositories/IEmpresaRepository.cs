/*
 * Extends IRepositoryBase for Empresa with insertion, alteration, status updates, existence checks
 * and many lookup overloads. Overloads differ in which of id, lojaId, tipo, status and usuarioId
 * they take, so parameter types and order decide which one is called.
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
        /// The bool decides whether the logo is replicated as part of the alteration.
        /// </summary>
        Task Alterar(Empresa empresa, bool replicarLogo);
        Task Atualizar(Empresa empresa);
        Task Atualizar(int id, string status, DateTime? dataCancelamento);
        /// <summary>
        /// Same as the previous overload but narrowed to one lojaId; dataCancelamento may be null.
        /// </summary>
        Task Atualizar(int id, int lojaId, string status, DateTime? dataCancelamento);

        Task<bool> Existe(int id, int lojaId);
        Task<bool> Existe(int id);
        Task<bool> Inativo(int id);

        Task<Empresa> BuscarPor(string cnpj);
        Task<Empresa> BuscarPor(int id, int lojaId);
        /// <summary>
        /// The only overload with nullable id and lojaId, which lets either key be left unset.
        /// </summary>
        Task<ICollection<EmpresaOutputDTO>> BuscarPor(int? id, int? lojaId, string tipo, string status);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status, int usuarioId);
        /// <summary>
        /// This overload and the two-string one before it both take an int and strings; the count
        /// of string arguments picks tipo and status versus status alone.
        /// </summary>
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status);
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status, int usuarioId);
        /// <summary>
        /// An int alone resolves to the usuarioId overload, returning EmpresaAtivarOutputDTO items.
        /// </summary>
        Task<ICollection<EmpresaAtivarOutputDTO>> BuscarPor(int usuarioId);
    }
}
