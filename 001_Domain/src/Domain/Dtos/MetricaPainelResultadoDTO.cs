/*
 * Holds the inputs of a panel result forecast and derives from them a reserve value, a net result
 * and a text analysis of that result.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaPainelResultadoDTO
    {
        // Resultado - atalho atendimento no painel
        public decimal ValorContribuicao { get; set; }

        public double MargemReserva { get; set; }

        public decimal ValorPerda { get; set; }

        public decimal ValorQuebra { get; set; }

        /// <summary>
        /// MargemReserva is a percentage: ValorContribuicao 1000 with MargemReserva 5 gives 1000 *
        /// 5 / 100 = 50.
        /// </summary>
        public decimal ValorReserva => ValorContribuicao * (decimal)MargemReserva / 100;

        public decimal SaldoDespesas { get; set; } // pagamentos realizados

        public decimal TotalExcessoCompras { get; set; }

        /// <summary>
        /// Example: reserve 50, expenses 200, purchase excess 30, loss 40 and breakage 10 give 50 +
        /// 200 + 30 - 50 = 230.
        /// </summary>
        public decimal Resultado => ValorReserva + SaldoDespesas + TotalExcessoCompras - (ValorPerda + ValorQuebra);

        public MetricaAnaliseDadoDTO AnaliseResultadoMetrica { get => GetAnalisarResultado(); }
        private MetricaAnaliseDadoDTO GetAnalisarResultado()
        {
            var analise = new MetricaAnaliseDadoDTO();

            analise.Informacao = ETipoInformacao.Resultado;

            // Only a strictly positive result counts as favorable. Zero takes the negative branch,
            // which also fills Acao.
            if (Resultado > 0)
                analise.Detalhe = $"Parabéns, a previsão do resultado está favorável.";
            else
            {
                analise.Detalhe = $"Resultado previsto está negativo, verifique as ações sugeridas.";
                analise.Acao = $"Efetue uma análise detalhada nas PERDAS, QUEBRAS, EXCESSO DE DESPESAS E COMPRAS.";
            }

            return analise;
        }

        public string ResultadoMetrica { get; set; } = "i-metrica-nenhum";

    }
}
