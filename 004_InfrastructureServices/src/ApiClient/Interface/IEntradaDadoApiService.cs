/*
 * Declares the asynchronous contract for EntradaDado records and their two kinds of line items,
 * DadoGerencial and DadoFinanceiro, along with correcting OcorrenciaCorrigirOutputDTO entries.
 * Every member returns a Task of ApiResponseDTO, so callers await the call and read the outcome
 * from that wrapper. Writes mostly carry bool, while reads carry an entity or a collection of
 * output DTOs. Many operations are overloads that differ only in parameter types.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IEntradaDadoApiService
{
	Task<ApiResponseDTO<EntradaDado>> PostAsync(EntradaDado entradaDado);
	Task<ApiResponseDTO<bool>> PostAsync(DadoGerencial dadoGerencial);
	/// <summary>
	/// The three bool flags and the collection are sent together for one entradaDadoId.
	/// PostFinanceiroImportarAsync takes the same flags for DadoFinanceiro items.
	/// </summary>
	Task<ApiResponseDTO<bool>> PostGerencialImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoGerencial> dadosGerenciais);
	Task<ApiResponseDTO<bool>> PostFinanceiroImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoFinanceiro> dadosFinanceiros);
	Task<ApiResponseDTO<bool>> PostAsync(DadoFinanceiro dadoFinanceiro);
	Task<ApiResponseDTO<bool>> PutAsync(DadoGerencial dadoGerencial);
	Task<ApiResponseDTO<bool>> PutAsync(DadoFinanceiro dadoFinanceiro);
	Task<ApiResponseDTO<bool>> PutCorrigirVinculadosAsync(List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
	Task<ApiResponseDTO<bool>> PutCorrigirIgnoradosAsync(string layout, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
	Task<ApiResponseDTO<bool>> DeleteAsync(int id);
	/// <summary>
	/// Unlike DeleteAsync(int id), this overload takes an item number and a layout string alongside
	/// the entry id.
	/// </summary>
	Task<ApiResponseDTO<bool>> DeleteAsync(int entradaDadoId, int item, string layout);
	Task<ApiResponseDTO<string>> GetLojasConsolidadasAsync(int demonstrativoId, string layout);
	/// <summary>
	/// Locates one EntradaDado by store id, period and layout rather than by its own id.
	/// </summary>
	Task<ApiResponseDTO<EntradaDado>> GetAsync(int lojaId, DateTime periodo, string layout);
	Task<ApiResponseDTO<DadoFinanceiro>> GetFinanceiroAsync(int id, int item);
	Task<ApiResponseDTO<DadoGerencial>> GetGerencialAsync(int id, int item);
	Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(EntradaDadoFilter filter);
	Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(List<int> lojasId, string layout, string status);
	Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialAsync(int entradaDadoId);
	Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialItemAsync(int demonstrativoGerencialId, int planoContaId);
	Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroAsync(int entradaDadoId);
	Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroItemAsync(int demonstrativoFinanceiroId, int planoContaId);
	Task<ApiResponseDTO<ICollection<OcorrenciaCorrigirOutputDTO>>> GetOcorrenciaCorrigirAsync(string layout);
}
