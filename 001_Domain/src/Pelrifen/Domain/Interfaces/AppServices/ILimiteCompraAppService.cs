/*
 * Declares LimiteCompra operations. Editar takes a list of LimiteCompraEditadoDTO. Every read
 * takes an empresaId and its own filter type. The editing, listing and flutuacao reads also take a
 * usuarioId, but the export read does not.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ILimiteCompraAppService
    {
        Task<bool> Editar(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto, UserAuthDTO userAuth);

        Task<ICollection<LimiteCompraEditarDTO>> BuscarEditarPor(int empresaId, int usuarioId, LimiteCompraFilter filter);

        Task<ICollection<LimiteCompraOutputDTO>> BuscarPor(int empresaId, int usuarioId, LimiteCompraFilter filter);

        Task<ICollection<LimiteCompraFlutuacaoDTO>> BuscarFlutuacaoPor(int empresaId, int usuarioId, LimiteCompraFlutuacaoFilter filter);

        Task<ICollection<LimiteCompraExportarMasterDTO>> BuscarLimiteExportar(int empresaId, LimiteCompraExportarFilter filter);
    }
}
