/*
 * One analysis finding for a store; each instance gets a fresh Guid when it is created.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaAnaliseDadoDTO
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string NumeroLoja { get; set; } = null!;
    /// <summary>
    /// Tipo is Alerta whenever Acao has text, and Analise when Acao is null or empty.
    /// </summary>
    public ETipoAnalise Tipo => string.IsNullOrEmpty(Acao) ? ETipoAnalise.Analise : ETipoAnalise.Alerta;
    public ETipoInformacao Informacao { get; set; }
    public string Detalhe { get; set; } = string.Empty;
    public string Acao { get; set; } = string.Empty;
    public string Analise { get; set; } = string.Empty;
}
