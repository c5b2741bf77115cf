/*
 * Holds optional setting values, most of them nullable strings, plus a MercadologicoNivel number
 * and two switches. LoadSettings starts false and every string starts null, so an unset entry
 * differs from an empty one.
 */
namespace Pelrifen.Domain.Filters
{
    public class SettingFilter
    {
        public bool LoadSettings { get; set; } = false;

        public string? MatrizId { get; set; }

        public string? DreTipoDataPagarFornecedor { get; set; }

        public int MercadologicoNivel { get; set; }

        public string? MonComprasPedidoNotaFiscal { get; set; }

        public bool MonComprasNotaFiscalSaida { get; set; }

        public string? DreSituacaoNFe { get; set; }

        public string? TipoRecebivelDinheiro { get; set; }

        public string? DrfTipoDataGeral { get; set; }

        public string? DreCustoPadrao { get; set; }
    }
}
