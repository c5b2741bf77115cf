/*
 * Carries one store's Meta, Venda and contribution values and computes fractional ratios and
 * formatted labels from them on read.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class RealTimeLojaDTO
{
    public string NumeroLoja { get; set; }
    public decimal Meta { get; set; }
    public string LabelMeta => Conversion.KiloFormat(Meta);
    public decimal Venda { get; set; }
    /// <summary>
    /// Gives 0 when Meta is 0. Venda 874 over Meta 1000 gives 0.874, which Progresso shows as 87%
    /// with zero decimals.
    /// </summary>
    public decimal Ranking => Meta != 0 ? Venda / Meta : 0;
    public string Progresso => $"{Ranking:p0}";
    public decimal ParticipacaoVendaTotal { get; set; }
    public decimal OrcadoValorContribuicao { get; set; }
    /// <summary>
    /// Gives the planned margin as a fraction of Meta, or 0 when Meta is 0.
    /// </summary>
    public decimal MetaMargemContribuicao => Meta != 0 ? OrcadoValorContribuicao / Meta : 0;
    public string LabelMetaMargemContribuicao => $"{MetaMargemContribuicao:p2}";
    public decimal ValorContribuicao { get; set; }

    public decimal MargemContribuicao => Venda != 0 ? ValorContribuicao / Venda : 0;
    public string LabelMargemContribuicao => $"{MargemContribuicao:p2}";
}
