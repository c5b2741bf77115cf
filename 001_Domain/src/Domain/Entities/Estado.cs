/*
 * Holds a state's Nome and Sigla under a PaisId.
 */
namespace Pelrifen.Domain.Entities;

public class Estado
{
    /// <summary>
    /// The constructor sets all four collections to empty HashSets, so they start non-null even
    /// though their types are declared nullable.
    /// </summary>
    public Estado()
    {
        Empresas = new HashSet<Empresa>();
        Consultorias = new HashSet<Consultoria>();
        Benchmarking = new HashSet<Benchmarking>();
        Municipios = new HashSet<Municipio>();
    }

    public int Id { get; set; }
    public string Nome { get; set; } = null!;
    public string Sigla { get; set; } = null!;
    public int PaisId { get; set; }
    public virtual Pais Pais { get; set; } = null!;

    public virtual ICollection<Empresa>? Empresas { get; set; }
    public virtual ICollection<Consultoria>? Consultorias { get; set; }
    public virtual ICollection<Benchmarking>? Benchmarking { get; set; }
    public virtual ICollection<Municipio>? Municipios { get; set; }

}
