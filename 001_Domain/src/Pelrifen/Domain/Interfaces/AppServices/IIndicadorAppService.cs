/*
 * Declares Indicador operations: a batch IncluirAtualizar that takes a UserAuthDTO, and two reads
 * by empresaId and IndicadorFilter, one returning IndicadorDTO and the other IndicadorLojaDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IIndicadorAppService
    {
        Task<bool> IncluirAtualizar(ICollection<Indicador> indicadores, UserAuthDTO userAuth);

        Task<ICollection<IndicadorDTO>> BuscarIndicadoresPor(int empresaId, IndicadorFilter filter);

        Task<ICollection<IndicadorLojaDTO>> BuscarIndicadoresPorLojas(int empresaId, IndicadorFilter filter);
    }
}
