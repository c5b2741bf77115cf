/*
 * IncluirAtualizar takes a collection of Indicador. Reads use an IndicadorFilter and return
 * IndicadorDTO rows, or IndicadorLojaDTO rows via BuscarIndicadoresPorLojas.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IIndicadorAppService
{
    Task<bool> IncluirAtualizar(ICollection<Indicador> indicadores, UserAuthDTO userAuth);
    Task<ICollection<IndicadorDTO>> BuscarIndicadoresPor(int empresaId, IndicadorFilter filter);
    Task<ICollection<IndicadorLojaDTO>> BuscarIndicadoresPorLojas(int empresaId, IndicadorFilter filter);
}
