/*
 * Declares company and store operations keyed by id and lojaId. It offers a bulk IncluirAlterar
 * over a collection, single Incluir and Alterar, an Existe check, and Inativar and Reativar that
 * take an autorizacao string. It also has many BuscarPor overloads that differ only in parameter
 * types and counts.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IEmpresaAppService : IAppServiceBase<Empresa>
{
    Task<bool> IncluirAlterar(ICollection<Empresa> empresas, UserAuthDTO userAuth);
    Task<bool> Incluir(Empresa empresa, UserAuthDTO userAuth);
    /// <summary>
    /// replicaLogo is an extra bool flag that is passed along with the entity update.
    /// </summary>
    Task<bool> Alterar(Empresa empresa, bool replicaLogo, UserAuthDTO userAuth);
    Task<bool> Existe(int id, int lojaid);

    Task<bool> Inativar(int id, int lojaId, string autorizacao, UserAuthDTO userAuth);
    Task<bool> Reativar(int id, int lojaId, string autorizacao, UserAuthDTO userAuth);
    Task<Empresa> BuscarPor(string cnpj);
    Task<Empresa> BuscarPor(int id, int lojaId);
    Task<ICollection<EmpresaOutputDTO>> BuscarPor(int? id, int? lojaId, string tipo, string status);
    Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status);
    /// <summary>
    /// These overloads take aplicarPermissao plus the caller's UserAuthDTO, unlike the two-argument
    /// form above; the next overload also adds a tipo string.
    /// </summary>
    Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string status, bool aplicarPermissao, UserAuthDTO userAuth);
    Task<ICollection<EmpresaLojaOutputDTO>> BuscarPor(int id, string tipo, string status, bool aplicarPermissao, UserAuthDTO userAuth);
    /// <summary>
    /// A lone int argument resolves to this overload, which reads it as consultoriaId and returns
    /// EmpresaAtivarOutputDTO rather than an Empresa.
    /// </summary>
    Task<ICollection<EmpresaAtivarOutputDTO>> BuscarPor(int consultoriaId);
}
