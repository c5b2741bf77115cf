/*
 * Links a Consultoria to an Empresa and a store number, with navigations to both sides.
 */
namespace Pelrifen.Domain.Entities
{
    public class ConsultoriaEmpresa
    {
        public int ConsultoriaId { get; set; }
        public int EmpresaId { get; set; }
        public int LojaId { get; set; }

        public virtual Empresa Empresa { get; set; }
        public virtual Consultoria Consultoria { get; set; }
    }
}
