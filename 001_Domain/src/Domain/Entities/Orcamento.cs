/*
 * Monthly sales budget of a store that stores outlay, average margin, base revenue, growth rate
 * and the chosen target, and recomputes break-even, suggested target and expected profit on every
 * read. A new instance takes its period from PeriodoPadrao and starts with empty child
 * collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public partial class Orcamento
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; } = "A";

    private DateTime periodo;
    [Display(Name = "Período")]
    [Required(ErrorMessage = "Informe o {0}.")]
    public DateTime Periodo
    {
        get => periodo;

        set => periodo = value;
    }

    public decimal Desembolso { get; set; }
    public decimal MargemMedia { get; set; }
    public decimal PontoEquilibrio
    {
        // Revenue that covers the outlay at the margin percentage: an outlay of 30000 at a margin
        // of 40 gives 30000 / 40 * 100 = 75000, and a zero margin yields 0 instead of dividing by
        // zero.
        get => MargemMedia == 0 ? 0 : (Desembolso / MargemMedia) * 100;
    }
    public decimal FaturamentoBase { get; set; }
    public decimal TaxaCrescimento { get; set; }
    public decimal MetaSugerida
    {
        // A base of 100000 at a rate of 10 gives 10000 + 100000 = 110000, and a rate of 0 returns
        // the base unchanged.
        get => TaxaCrescimento == 0 ? FaturamentoBase : (FaturamentoBase * TaxaCrescimento / 100) + FaturamentoBase;
    }
    public decimal PrevisaoLucro
    {
        // Margin on the suggested target minus the outlay: 110000 * 40 / 100 - 30000 = 14000, and
        // a zero margin yields 0.
        get => MargemMedia == 0 ? 0 : (MetaSugerida * MargemMedia / 100) - Desembolso;
    }
    
    /// <summary>
    /// The lower bound rejects 0, so a target of at least 0.01 is required.
    /// </summary>
    [Display(Name = "Meta de Venda")]    
    [Range(0.01, int.MaxValue, ErrorMessage = "Informe a {0}.")]
    public decimal MetaVenda { get; set; }

    private string? observacao;
    [Display(Name = "Observação")]
    [StringLength(255, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? Observacao
    {
        get => observacao;
        // Empty input is stored as null.
        set => observacao = String.IsNullOrEmpty(value) ? null : value;
    }

    public DateTime? DataSync { get; set; }

    /// <summary>
    /// After the 25th this returns the first day of next month, taking the year from the date one
    /// month ahead, so 28 December gives 1 January of the next year; on other days it returns the
    /// first of the current month, so 10 March gives 1 March.
    /// </summary>
    private DateTime PeriodoPadrao()
    {
        DateTime ultimoDiaSemana = DateTime.Now;
        if (ultimoDiaSemana.Day > 25)
        {
            ultimoDiaSemana = DateTime.Now; ultimoDiaSemana = ultimoDiaSemana.AddMonths(1);
            int ano = ultimoDiaSemana.Year;
            ultimoDiaSemana = DateTime.Now; ultimoDiaSemana = ultimoDiaSemana.AddMonths(1);
            return new DateTime(ano, ultimoDiaSemana.Month, 1);
        }
        ultimoDiaSemana = DateTime.Now;
        int ano2 = ultimoDiaSemana.Year;
        ultimoDiaSemana = DateTime.Now;
        return new DateTime(ano2, ultimoDiaSemana.Month, 1);
    }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;
    public virtual ICollection<Metrica> Metricas { get; set; }
    public virtual ICollection<MetricaDiaria> MetricasDiarias { get; set; }
    public virtual ICollection<Monitoramento> Monitoramentos { get; set; }
    public virtual ICollection<MonitoramentoFinanceiro> MonitoramentosFinanceiro { get; set; }
    public virtual ICollection<OrcamentoItem> OrcamentoItens { get; set; }

    public Orcamento()
    {
        Metricas = new HashSet<Metrica>();
        MetricasDiarias = new HashSet<MetricaDiaria>();
        Monitoramentos = new HashSet<Monitoramento>();
        MonitoramentosFinanceiro = new HashSet<MonitoramentoFinanceiro>();
        OrcamentoItens = new HashSet<OrcamentoItem>();
        periodo = PeriodoPadrao();
    }
}
