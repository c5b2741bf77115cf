/*
 * Declares an async bulk post of Indicador entities and two filtered reads. Both reads take the
 * same IndicadorFilter, and one of them returns per-store IndicadorLojaDTO rows.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient.Interface;
public interface IIndicadorApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<Indicador> indicadores);
	Task<ApiResponseDTO<ICollection<IndicadorDTO>>> GetIndicadoresAsync(IndicadorFilter filter);
	Task<ApiResponseDTO<ICollection<IndicadorLojaDTO>>> GetIndicadoresLojaAsync(IndicadorFilter filter);
}
