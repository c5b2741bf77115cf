/*
 * A country with an optional code and language; the constructor starts its company, consultancy
 * and state collections empty, so they can be filled without null checks.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Entities;

public partial class Pais
{
    public Pais()
    {
        Empresas = new HashSet<Empresa>();
        Consultorias = new HashSet<Consultoria>();
        Estados = new HashSet<Estado>();
    }
    public int Id { get; set; } 

    public string Nome { get; set; } = null!;
    public string? Sigla { get; set; }
    public string? Idioma { get; set; }

    // Relacionamento com as tabelas
    public virtual ICollection<Empresa> Empresas { get; set; } 
    public virtual ICollection<Consultoria> Consultorias { get; set; } 
    public virtual ICollection<Estado> Estados { get; set; } 
}
