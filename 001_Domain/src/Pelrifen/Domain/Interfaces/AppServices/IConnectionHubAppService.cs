/*
 * Declares ConnectionHub operations: registering one, finding one by a personalId string, and
 * listing all of them or those within a DateTime range. It also reads related EmpresaKey and
 * Setting data.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IConnectionHubAppService : IAppServiceBase<ConnectionHub>
    {
        Task<bool> RegistrarConnection(ConnectionHub connectionHub);

        Task<ConnectionHub> BuscarConnectionHubPor(string personalId);

        Task<EmpresaKey> BuscarEmpresaKeyPor(int empresaId);

        /// <summary>
        /// EmpresaKey can be found either by an int empresaId or by this chave string.
        /// </summary>
        Task<EmpresaKey> BuscarEmpresaKeyPor(string chave);

        Task<ICollection<SettingOutputDTO>> BuscarSettingPor(int empresaId);

        Task<ICollection<ConnectionHubOutputDTO>> BuscarTodos();

        Task<ICollection<ConnectionHubOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}
