/*
 * Declares asynchronous operations to register a ConnectionHub and read hubs back by personalId,
 * by a DateTime range or in full. It also looks up an EmpresaKey by numeric empresaId or by string
 * chave, and lists settings for an empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IConnectionHubAppService : IAppServiceBase<ConnectionHub>
{
    Task<bool> RegistrarConnection(ConnectionHub connectionHub);
    Task<ConnectionHub> BuscarConnectionHubPor(string personalId);
    Task<EmpresaKey> BuscarEmpresaKeyPor(int empresaId);
    Task<EmpresaKey> BuscarEmpresaKeyPor(string chave);
    Task<ICollection<SettingOutputDTO>> BuscarSettingPor(int empresaId);
    Task<ICollection<ConnectionHubOutputDTO>> BuscarTodos();
    Task<ICollection<ConnectionHubOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}
