/*
 * Pairs an EmpresaId with a Chave and an Ambiente. The constructor starts Empresas as an empty
 * HashSet.
 */
namespace Pelrifen.Domain.Entities;

public class EmpresaKey
{
    public EmpresaKey()
    {
        Empresas = new HashSet<Empresa>();
    }

    public int EmpresaId { get; set; }
    public string Chave { get; set; }
    public string Ambiente { get; set; }
    public virtual ICollection<Empresa>? Empresas { get; set; }
}
