/*
 * Account lifecycle for EmpresaKey. CriarConta and AtualizarConta take an EmpresaKeyContratoDTO.
 * Bloquear, Cancelar and Reativar take an id plus an autorizacao string. Logar and BuscarPor both
 * resolve a key from its chave string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IEmpresaKeyAppService : IAppServiceBase<EmpresaKey>
{
    Task<bool> CriarConta(EmpresaKeyContratoDTO empresaKeyContratoDto, UserAuthDTO userAuth);
    Task<bool> AtualizarConta(EmpresaKeyContratoDTO empresaKeyContratoDto, UserAuthDTO userAuth);
    Task<bool> Bloquear(int id, string autorizacao, UserAuthDTO userAuth);
    Task<bool> Cancelar(int id, string autorizacao, UserAuthDTO userAuth);
    Task<bool> Reativar(int id, string autorizacao, UserAuthDTO userAuth);
    Task<EmpresaKey> Logar(string chave);
    Task<EmpresaKey> BuscarPor(string chave);
    Task<EmpresaKeyContratoDTO> BuscarContratoPor(int empresaId);
    Task<ICollection<EmpresaKeyContratoDTO>> BuscarTodos();
}
