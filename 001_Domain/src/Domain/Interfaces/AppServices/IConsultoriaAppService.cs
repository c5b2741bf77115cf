/*
 * Asynchronous Incluir, Alterar and Excluir for Consultoria, each taking the acting UserAuthDTO.
 * The BuscarPor overloads are told apart by argument type: an int id versus a string status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IConsultoriaAppService : IAppServiceBase<Consultoria>
{
    Task<bool> Incluir(Consultoria consultoria, UserAuthDTO userAuth);
    Task<bool> Alterar(Consultoria consultoria, UserAuthDTO userAuth);
    Task<bool> Excluir(int id, UserAuthDTO userAuth);
    Task<Consultoria> BuscarPor(int id);
    Task<ICollection<ConsultoriaOutputDTO>> BuscarPor(string status);
}
