/*
 * Declares asynchronous operations on EntradaDado records and on the DadoGerencial and
 * DadoFinanceiro items beneath them, grouped into Post, Put, Delete and Get regions and wrapped in
 * ApiResponseDTO. Only the EntradaDado post returns the entity itself; the other writes report a
 * bool. Items are addressed by a parent id plus an item number. The gerencial or financeiro side
 * is picked either by the method name or by a layout string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IEntradaDadoApiService
    {
        #region [Post]
        Task<ApiResponseDTO<EntradaDado>> PostAsync(EntradaDado entradaDado);
        Task<ApiResponseDTO<bool>> PostAsync(DadoGerencial dadoGerencial);
        /// <summary>
        /// The three bool flags travel with the imported batch, and each one's name ties it to a
        /// kind of existing data: imported, spreadsheet or typed. The financeiro import below takes
        /// the same flags in the same order.
        /// </summary>
        Task<ApiResponseDTO<bool>> PostGerencialImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoGerencial> dadosGerenciais);
        Task<ApiResponseDTO<bool>> PostFinanceiroImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoFinanceiro> dadosFinanceiros);
        Task<ApiResponseDTO<bool>> PostAsync(DadoFinanceiro dadoFinanceiro);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(DadoGerencial dadoGerencial);
        Task<ApiResponseDTO<bool>> PutAsync(DadoFinanceiro dadoFinanceiro);
        /// <summary>
        /// The ignorados variant below adds a layout argument. Both take a list of the same
        /// OcorrenciaCorrigirOutputDTO type that GetOcorrenciaCorrigirAsync returns.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutCorrigirVinculadosAsync(List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        Task<ApiResponseDTO<bool>> PutCorrigirIgnoradosAsync(string layout, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        #endregion

        #region [Delete]
        Task<ApiResponseDTO<bool>> DeleteAsync(int id);
        /// <summary>
        /// Unlike DeleteAsync(int id), this overload addresses a single item by parent id, item
        /// number and layout.
        /// </summary>
        Task<ApiResponseDTO<bool>> DeleteAsync(int entradaDadoId, int item, string layout);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<string>> GetLojasConsolidadasAsync(int demonstrativoId, string layout);
        /// <summary>
        /// Returns one EntradaDado for a store, period and layout. The filter and store-list
        /// overloads below return collections of output DTOs instead.
        /// </summary>
        Task<ApiResponseDTO<EntradaDado>> GetAsync(int lojaId, DateTime periodo, string layout);
        /// <summary>
        /// Single-item reads take the parent id together with the item number. The one-argument
        /// overloads further down take only entradaDadoId and return every item as output DTOs.
        /// </summary>
        Task<ApiResponseDTO<DadoFinanceiro>> GetFinanceiroAsync(int id, int item);
        Task<ApiResponseDTO<DadoGerencial>> GetGerencialAsync(int id, int item);
        Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(EntradaDadoFilter filter);
        Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(List<int> lojasId, string layout, string status);
        Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialAsync(int entradaDadoId);
        Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialItemAsync(int demonstrativoGerencialId, int planoContaId);
        Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroAsync(int entradaDadoId);
        Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroItemAsync(int demonstrativoFinanceiroId, int planoContaId);
        Task<ApiResponseDTO<ICollection<OcorrenciaCorrigirOutputDTO>>> GetOcorrenciaCorrigirAsync(string layout);
        #endregion
    }
}
