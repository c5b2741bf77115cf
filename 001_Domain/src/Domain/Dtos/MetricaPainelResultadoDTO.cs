using System.ComponentModel.DataAnnotations;
using Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Domain.Dtos
{
    /// <summary>
    /// Result card of the panel: plain figures filled elsewhere, plus an advice text rebuilt from
    /// Resultado on each read.
    /// </summary>
    public class MetricaPainelResultadoDTO
    {
        // Resultado - atalho atendimento no painel
        public decimal ValorContribuicao { get; set; }

        public double MargemReserva { get; set; }

        public decimal ValorPerda { get; set; }

        public decimal ValorQuebra { get; set; }

        public decimal ValorReserva { get; set; }

        public decimal SaldoDespesas { get; set; } // pagamentos realizados

        public decimal TotalExcessoCompras { get; set; }

        public decimal Resultado { get; set; }

        public MetricaAnaliseDadoDTO AnaliseResultadoMetrica { get => GetAnalisarResultado(); }
        /// <summary>
        /// Resultado of exactly zero counts as negative and gets the warning plus the action text;
        /// only a value above zero is favourable.
        /// </summary>
        private MetricaAnaliseDadoDTO GetAnalisarResultado()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.Resultado;

            if (Resultado > 0)
                analise.Detalhe = $"Parabéns, a previsão do resultado está favorável.";
            else
            {
                analise.Detalhe = $"Resultado previsto está negativo, verifique as ações sugeridas.";
                analise.Acao = $"Efetue uma análise detalhada nas PERDAS, QUEBRAS, EXCESSO DE DESPESAS E COMPRAS.";
            }

            return analise;
        }

        /// <summary>
        /// CSS icon class for the card; it stays "i-metrica-nenhum" until a caller sets another
        /// one.
        /// </summary>
        public string ResultadoMetrica { get; set; } = "i-metrica-nenhum";

    }
}
