/*
 * Declares MonitoramentoComercial operations, most of them keyed by orcamentoId: posting and
 * replacing Monitoramento lists, editing Mercadologico values by day, by month or in bulk,
 * deleting, and reading back. The edit reads share DTO types with the edit writes. GetEditarAsync
 * and the day and month puts use MonitoramentoMercadologicoDTO, while GetEditarMercadologicoAsync
 * and PutEditarMercadologicoAsync use MonitoramentoEditarMercadologicoDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IMonitoramentoComercialApiService
    {
        #region [Post]
        Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<Monitoramento> monitoramentos);
        #endregion

        #region [Put]
        Task<ApiResponseDTO<bool>> PutAsync(List<Monitoramento> monitoramentos);
        /// <summary>
        /// The day edit needs a date. The month variant below takes the same DTO list without one.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutEditarDiaMercadologicoAsync(int orcamentoId, DateTime data, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto);
        Task<ApiResponseDTO<bool>> PutEditarMesMercadologicoAsync(int orcamentoId, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto);
        Task<ApiResponseDTO<bool>> PutEditarMercadologicoAsync(int orcamentoId, List<MonitoramentoEditarMercadologicoDTO> monitoramentoEditarMercadologicoDto);
        #endregion

        #region [Delete]
        /// <summary>
        /// Takes an orcamentoId, not the id of a Monitoramento.
        /// </summary>
        Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId);
        #endregion

        #region [Get]
        Task<ApiResponseDTO<ICollection<Monitoramento>>> GetAsync(int orcamentoId);
        Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId);
        Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId, DateTime dia);
        Task<ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>> GetEditarMercadologicoAsync(int orcamentoId);
        Task<ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>> GetAsync(MonitoramentoComercialFilter filter);
        /// <summary>
        /// Keyed by lojaId and periodo rather than by orcamentoId.
        /// </summary>
        Task<ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>> GetBalanceteSinteticoAsync(int lojaId, DateTime periodo);
        #endregion
    }
}
