/*
 * Pais entity with Nome, Sigla and Idioma that owns collections of Empresa, Consultoria and
 * Estado.
 */
namespace Pelrifen.Domain.Entities;

public class Pais
{
    /// <summary>
    /// Seeds each collection with an empty HashSet so callers can add to it without a null check.
    /// </summary>
    public Pais()
    {
        Empresas = new HashSet<Empresa>();
        Consultorias = new HashSet<Consultoria>();
        Estados = new HashSet<Estado>();
    }

    public int Id { get; set; }
    public string Nome { get; set; }
    public string Sigla { get; set; }
    public string Idioma { get; set; }

    public virtual ICollection<Empresa> Empresas { get; set; }
    public virtual ICollection<Consultoria> Consultorias { get; set; }
    public virtual ICollection<Estado> Estados { get; set; }
}
