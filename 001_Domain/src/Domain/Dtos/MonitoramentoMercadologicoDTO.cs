/*
 * Budgeted figures for one Mercadologico in monitoring, with an item number and an Editado flag.
 * They cover sales, participation, contribution, CMV, loss, breakage and consumption percentages,
 * and purchase values.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoMercadologicoDTO
    {
        public int Item { get; set; }
        public bool Editado { get; set; }

        public int? MercadologicoId { get; set; }

        public string? Descricao { get; set; }

        // orçado
        public decimal OrcadoVendaLiquida { get; set; }

        public decimal OrcadoParticipacao { get; set; }

        public decimal OrcadoValorContribuicao { get; set; }

        public decimal OrcadoMargemContribuicao { get; set; }

        public decimal OrcadoPercentualCMV { get; set; }

        public decimal OrcadoValorCMV { get; set; }

        public decimal OrcadoPercentualPerdas { get; set; }

        public decimal OrcadoPercentualQuebras { get; set; }

        public decimal OrcadoPercentualConsumo { get; set; }

        public decimal OrcadoValorCompra { get; set; }

        public decimal OrcadoValorCompraFlutuante { get; set; }

        // participação
        public decimal OrcadoParticipacaoOriginal { get; set; }

        /// <summary>
        /// Kept beside OrcadoParticipacaoOriginal. Nothing here derives it from OrcadoParticipacao.
        /// </summary>
        public decimal OrcadoParticipacaoDiferenca { get; set; }
    }
}
