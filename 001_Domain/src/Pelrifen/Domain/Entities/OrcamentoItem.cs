/*
 * One OrcamentoItem for each Data and Dezena under an Orcamento, holding MetaVenda and
 * PercentualParticipacao.
 */
namespace Pelrifen.Domain.Entities;

public class OrcamentoItem
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    public DateTime Data { get; set; }
    public int Dezena { get; set; }
    public decimal MetaVenda { get; set; }
    public decimal PercentualParticipacao { get; set; }

    /// <summary>
    /// Navigation back to the parent Orcamento.
    /// </summary>
    public virtual Orcamento Orcamento { get; set; }
}
