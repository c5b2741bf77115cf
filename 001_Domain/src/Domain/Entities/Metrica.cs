/*
 * Holds period-level figures for one Orcamento of a company and store: two whole-number prazos and
 * six averages in value and percentage pairs.
 */
namespace Pelrifen.Domain.Entities;

public class Metrica
{

    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    /// <summary>
    /// This Periodo is a plain auto-property, so unlike EntradaDado it keeps the full date and time
    /// it is given.
    /// </summary>
    public DateTime Periodo { get; set; }
    public int PrazoMedioPagamento { get; set; }
    public int PrazoMedioRecebimento { get; set; }

    public decimal MediaValorPerda { get; set; }
    public decimal MediaPercentualPerda { get; set; }
    public decimal MediaValorQuebra { get; set; }
    public decimal MediaPercentualQuebra { get; set; }
    public decimal MediaValorConsumo { get; set; }
    public decimal MediaPercentualConsumo { get; set; }

    public virtual Orcamento Orcamento { get; set; } = null!;

}
