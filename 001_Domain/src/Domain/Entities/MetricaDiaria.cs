/*
 * Holds one day's QuantidadeCupom and TicketMedio for an Orcamento of a company and store.
 */
namespace Pelrifen.Domain.Entities;

public class MetricaDiaria
{

    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    public DateTime Dia { get; set; }
    public int QuantidadeCupom { get; set; }
    public decimal TicketMedio { get; set; }

    public virtual Orcamento Orcamento { get; set; } = null!;
}
