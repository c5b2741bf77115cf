/*
 * Declares Orcamento operations wrapped in ApiResponseDTO: creating and updating an Orcamento,
 * adding or editing its OrcamentoItem entries under an orcamentoId, deleting by id, and reading by
 * id, by store and period, by period alone, or by filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IOrcamentoApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(Orcamento orcamento);
        Task<ApiResponseDTO<bool>> PostItensAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(Orcamento orcamento);
        /// <summary>
        /// Takes the same arguments as PostItensAsync, the parent orcamentoId and an item
        /// collection, under the edit name.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutEditarDiaMesAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int id);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<Orcamento>> GetAsync(int id);
        Task<ApiResponseDTO<Orcamento>> GetAsync(int lojaId, DateTime periodo);
        /// <summary>
        /// Keyed by period alone, this returns Orcamento entities, while GetCalculadosAsync returns
        /// output DTOs for the same kind of key.
        /// </summary>
        Task<ApiResponseDTO<ICollection<Orcamento>>> GetAsync(DateTime periodo);
        Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetCalculadosAsync(DateTime periodo);
        Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetAsync(OrcamentoFilter filter);
        Task<ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>> GetItensAsync(int orcamentoId);
        #endregion
    }
}
