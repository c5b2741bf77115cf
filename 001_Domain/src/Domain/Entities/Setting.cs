/*
 * One parameter and value pair of settings for a company and store, grouped by GrupoId; both the
 * parameter and the value may be null.
 */
namespace Pelrifen.Domain.Entities
{
    public partial class Setting
    {
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }

        public int Id { get; set; } 

        public int GrupoId { get; set; } 

        public string? Parametro { get; set; }
        public string? Valor { get; set; }

        // Relacionamento com as tabelas
        public virtual Empresa Empresa { get; set; }
    }
}
