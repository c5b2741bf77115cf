/*
 * Declares GrupoConta operations scoped by empresaId: Incluir for one item or a batch, Alterar,
 * Excluir and Classificar. Writes take a UserAuthDTO. Reads filter by status and layout, and the
 * list read also filters by tipo.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IGrupoContaAppService : IAppServiceBase<GrupoConta>
    {
        Task<bool> Incluir(ICollection<GrupoConta> grupoContas, UserAuthDTO userAuth);

        Task<bool> Incluir(GrupoConta grupoConta, UserAuthDTO userAuth);

        Task<bool> Alterar(GrupoConta grupoConta, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

        /// <summary>
        /// Classificar receives a collection of GrupoContaOrdemDTO entries for one layout.
        /// </summary>
        Task<bool> Classificar(int empresaId, ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout, UserAuthDTO userAuth);

        Task<GrupoConta> BuscarPor(int empresaId, int id);

        Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        
        /// <summary>
        /// Adds a tipo filter and returns GrupoContaListaOutputDTO instead of GrupoContaOutputDTO.
        /// </summary>
        Task<ICollection<GrupoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string layout, string tipo);
    }
}
