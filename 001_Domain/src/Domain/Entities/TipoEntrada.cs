namespace Pelrifen.Domain.Entities;

public partial class TipoEntrada
{
    /// <summary>
    /// A null LojaId applies the entry type to the whole company; ContabilizaPelrifen controls
    /// whether it is counted.
    /// </summary>
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; } 

    public string? Status { get; set; }
    public string? Descricao { get; set; }
    public string Tipo { get; set; }
    public bool ContabilizaPelrifen { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; }
}
