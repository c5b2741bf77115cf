namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries one Mercadologico's Venda and Meta and derives a difference, a capped progress value and
/// a percent label.
/// </summary>
public class RealTimeMercadologicoDTO
{
    public int MercadologicoId { get; set; }
    public string Mercadologico { get; set; }
    public decimal Venda { get; set; }
    public string LabelVenda => $"{Venda:c2}";
    public decimal Meta { get; set; }
    public string LabelMeta => $"{Meta:c2}";
    public decimal Diferenca => this.Venda - this.Meta;
    /// <summary>
    /// Gives 100 once Venda exceeds Meta, even when Meta is 0. Otherwise Venda 800 over Meta 1000
    /// gives 80, and Participacao shows 80%.
    /// </summary>
    public double Progresso => Diferenca > 0 ? 100 : (double)(this.Meta == 0 ? 0 : this.Venda / this.Meta * 100);
    public string Participacao => Diferenca > 0 ? "100%" : (this.Meta == 0 ? $"0%" : $"{this.Venda / this.Meta:p0}");
}
