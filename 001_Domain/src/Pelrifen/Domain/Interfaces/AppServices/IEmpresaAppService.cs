/*
 * Declares operations on Empresa entities, identified either by an id and lojaId pair or by a cnpj
 * string. Writes take a UserAuthDTO and return bool. Lookups return the entity or one of several
 * output DTO types, depending on the overload.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IEmpresaAppService : IAppServiceBase<Entities.Empresa>
    {
        Task<bool> IncluirAlterar(ICollection<Entities.Empresa> empresas, UserAuthDTO userAuth);

        Task<bool> Incluir(Entities.Empresa empresa, UserAuthDTO userAuth);

        /// <summary>
        /// Alterar carries a replicaLogo flag alongside the entity.
        /// </summary>
        Task<bool> Alterar(Entities.Empresa empresa, bool replicaLogo, UserAuthDTO userAuth);

        Task<bool> Existe(int id, int lojaid);

        /// <summary>
        /// Inativar and Reativar take an autorizacao string in addition to the id and lojaId pair.
        /// </summary>
        Task<bool> Inativar(int id, int lojaId, string autorizacao, UserAuthDTO userAuth);

        Task<bool> Reativar(int id, int lojaId, string autorizacao, UserAuthDTO userAuth);

        Task<Entities.Empresa> BuscarPor(string cnpj);
        
        Task<Entities.Empresa> BuscarPor(int id, int lojaId);

        /// <summary>
        /// Here id and lojaId are both nullable, unlike in the other lookups.
        /// </summary>
        Task<ICollection<EmpresaOutputDTO>> BuscarPor(int? id, int? lojaId, string tipo, string status);

        /// <summary>
        /// This overload and the next differ only by the tipo string; both take aplicarPermissao
        /// and the caller's UserAuthDTO.
        /// </summary>
        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status, bool aplicarPermissao, UserAuthDTO userAuth);

        Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status, bool aplicarPermissao, UserAuthDTO userAuth);

        Task<ICollection<EmpresaAtivarOutputDTO>> BuscarPor(int consultoriaId);
    }
}
