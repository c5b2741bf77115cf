/*
 * Declares async operations for Orcamento and its items: create, item posting, update, day and
 * month edits, delete and several reads. A budget can be found by id, by store and period, or
 * listed by period or by filter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IOrcamentoApiService
{ 
	Task<ApiResponseDTO<bool>> PostAsync(Orcamento orcamento);
	/// <summary>
	/// Adds items to an existing budget identified by orcamentoId.
	/// </summary>
	Task<ApiResponseDTO<bool>> PostItensAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens);
	Task<ApiResponseDTO<bool>> PutAsync(Orcamento orcamento);
	Task<ApiResponseDTO<bool>> PutEditarDiaMesAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	Task<ApiResponseDTO<Orcamento>> GetAsync(int id);
	/// <summary>
	/// Returns one budget for a store and period. The DateTime-only overload below returns every
	/// budget for that period.
	/// </summary>
	Task<ApiResponseDTO<Orcamento>> GetAsync(int lojaId, DateTime periodo);
	Task<ApiResponseDTO<ICollection<Orcamento>>> GetAsync(DateTime periodo);
	Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetCalculadosAsync(DateTime periodo);
	Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetAsync(OrcamentoFilter filter);
	Task<ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>> GetItensAsync(int orcamentoId);
}
