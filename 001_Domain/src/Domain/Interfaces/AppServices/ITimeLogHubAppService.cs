/*
 * Hub time-log contract. Registrar stores a TimeLogHub, and BuscarConnectionHubPor finds one by a
 * personalId string. EmpresaKey lookups are overloaded on an int empresaId or a string chave.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ITimeLogHubAppService
{
    Task<bool> Registrar(TimeLogHub timeLogHub);

    Task<TimeLogHub> BuscarConnectionHubPor(string personalId);
    Task<EmpresaKey> BuscarEmpresaKeyPor(int empresaId);
    Task<EmpresaKey> BuscarEmpresaKeyPor(string chave);
    Task<ICollection<SettingOutputDTO>> BuscarSettingPor(int empresaId);
    Task<ICollection<TimeLogHubDTO>> BuscarTodos();
    Task<ICollection<TimeLogHubDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
}
