/*
 * LimiteCompra reads are scoped by empresaId and usuarioId, and each takes its own filter type.
 * Editar receives LimiteCompraEditadoDTO rows, while BuscarEditarPor returns
 * LimiteCompraEditarDTO. BuscarLimiteExportar takes no usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ILimiteCompraAppService
{
    Task<bool> Editar(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto,  UserAuthDTO userAuth);
    Task<ICollection<LimiteCompraEditarDTO>> BuscarEditarPor(int empresaId, int usuarioId, LimiteCompraFilter filter);
    Task<ICollection<LimiteCompraOutputDTO>> BuscarPor(int empresaId, int usuarioId, LimiteCompraFilter filter);
    Task<ICollection<LimiteCompraFlutuacaoDTO>> BuscarFlutuacaoPor(int empresaId, int usuarioId,
        LimiteCompraFlutuacaoFilter filter);
    Task<ICollection<LimiteCompraExportarMasterDTO>> BuscarLimiteExportar(int empresaId,
        LimiteCompraExportarFilter filter);
}
