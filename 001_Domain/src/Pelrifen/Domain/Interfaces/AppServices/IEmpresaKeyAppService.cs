/*
 * Declares EmpresaKey account operations. CriarConta and AtualizarConta take an
 * EmpresaKeyContratoDTO. Bloquear, Cancelar and Reativar take an id and an autorizacao string.
 * Reads find accounts by a chave string or by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IEmpresaKeyAppService : IAppServiceBase<EmpresaKey>
    {
        Task<bool> CriarConta(EmpresaKeyContratoDTO empresaKeyContratoDto, UserAuthDTO userAuth);

        Task<bool> AtualizarConta(EmpresaKeyContratoDTO empresaKeyContratoDto, UserAuthDTO userAuth);

        Task<bool> Bloquear(int id, string autorizacao, UserAuthDTO userAuth);

        Task<bool> Cancelar(int id, string autorizacao, UserAuthDTO userAuth);

        Task<bool> Reativar(int id, string autorizacao, UserAuthDTO userAuth);

        /// <summary>
        /// Logar and BuscarPor have the same signature, a chave string in and an EmpresaKey out.
        /// </summary>
        Task<EmpresaKey> Logar(string chave);

        Task<EmpresaKey> BuscarPor(string chave);

        Task<EmpresaKeyContratoDTO> BuscarContratoPor(int empresaId);

        Task<ICollection<EmpresaKeyContratoDTO>> BuscarTodos();
    }
}
