/*
 * A municipality that belongs to one Estado and is referenced from companies, consultancies and
 * benchmarking records; each collection starts as an empty HashSet, so items can be added without
 * a null check.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Entities;

public partial class Municipio
{
    public int Id { get; set; } 

    public string Nome { get; set; } = null!;
    public int EstadoId { get; set; }

    // Relacionamento com as tabelas
    public virtual Estado Estado { get; set; } = null!;
    public virtual ICollection<Empresa> Empresas { get; set; } = new HashSet<Empresa>();
    public virtual ICollection<Consultoria> Consultorias { get; set; } = new HashSet<Consultoria>();
    public virtual ICollection<Benchmarking> Benchmarking { get; set; } = new HashSet<Benchmarking>();
}
