/*
 * One dated line of a budget, with its Dezena, the sales target for that date and its
 * participation percentage.
 */
using System;

namespace Pelrifen.Domain.Entities;

public partial class OrcamentoItem
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int OrcamentoId { get; set; }
    public DateTime Data { get; set; }
    public int Dezena { get; set; }
    public decimal MetaVenda { get; set; }
    public decimal PercentualParticipacao { get; set; }

    // Relacionamento com as tabelas
    public virtual Orcamento Orcamento { get; set; } 
}
