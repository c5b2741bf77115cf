/*
 * Holds the offer dashboard's results as plain settable data with no logic. Product counts are
 * kept as strings that start at "0". Net-sales and contribution totals are split into with-offer,
 * without-offer and overall. Three detail collections start empty, so callers can add rows without
 * a null check.
 */
using System.Collections.ObjectModel;

namespace Pelrifen.Domain.Dtos.Analytics
{
    public class DashboardOfertaDTO
    {
        public string QuantidadeProdutoRelacionadoComOferta { get; set; } = "0";
        public string QuantidadeProdutoRelacionadoSemOferta { get; set; } = "0";
        public string TotalQuantidadeProdutoRelacionado { get; set; } = "0";
        public decimal TotalVendaLiquidaComOferta { get; set; }
        public decimal TotalVendaLiquidaSemOferta { get; set; }
        public decimal TotalVendaLiquida { get; set; }
        public decimal TotalValorContribuicaoComOferta { get; set; }
        public decimal TotalValorContribuicaoSemOferta { get; set; }
        public decimal TotalValorContribuicao { get; set; }

        public Collection<ListaVendaOfertaDTO> ListaVendaOfertaDto { get; set; } = new Collection<ListaVendaOfertaDTO>();
        public Collection<ListaOfertaDTO> ListaOfertaDto { get; set; } = new Collection<ListaOfertaDTO>();
        public Collection<ListaVendaPdvOfertaCupomDTO> ListaVendaPdvOfertaCupomDto { get; set; } = new Collection<ListaVendaPdvOfertaCupomDTO>();
    }
}
