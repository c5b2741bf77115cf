/*
 * Links a task to one store of a company, keyed by company, store and task id.
 */
namespace Pelrifen.Domain.Entities;

public partial class TarefaLoja
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public long TarefaId { get; set; }

    // Relacionamento com as tabelas
    public virtual Tarefa Tarefa { get; set; } = null!;
    public virtual Empresa Empresa { get; set; } = null!;
}
