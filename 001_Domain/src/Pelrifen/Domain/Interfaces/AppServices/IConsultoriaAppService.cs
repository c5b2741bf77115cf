/*
 * Declares Consultoria operations. Incluir, Alterar and Excluir take a UserAuthDTO and return
 * bool. Reads return the entity by id or output DTOs filtered by a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IConsultoriaAppService : IAppServiceBase<Consultoria>
    {
        Task<bool> Incluir(Consultoria consultoria, UserAuthDTO userAuth);

        Task<bool> Alterar(Consultoria consultoria, UserAuthDTO userAuth);

        Task<bool> Excluir(int id, UserAuthDTO userAuth);

        Task<Consultoria> BuscarPor(int id);

        Task<ICollection<ConsultoriaOutputDTO>> BuscarPor(string status);
    }
}
