/*
 * Carries one analysis message for a panel, with a fresh Guid for each instance.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaAnaliseDadoDTO
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string NumeroLoja { get; set; }
        public string Detalhe { get; set; } = string.Empty;
        public string Acao { get; set; } = string.Empty;
        public ETipoAnalise Tipo
        {
            get
            {
                // Tipo has no setter and follows Acao. Any non-empty action marks the message as
                // Alerta, while the empty default leaves it as Analise.
                var result = !string.IsNullOrEmpty(Acao)
                    ? ETipoAnalise.Alerta
                    : ETipoAnalise.Analise;

                return result;
            }
        }
        public ETipoInformacao Informacao { get; set; }
    }
}
