/*
 * Ties an EntradaDadoId to a DemonstrativoGerencial, repeating its EmpresaId and LojaId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Entities;

public class DemonstrativoGerencialDetalhe
{
    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int DemonstrativoGerencialId { get; set; }

    public int EntradaDadoId { get; set; }

    public virtual DemonstrativoGerencial DemonstrativoGerencial { get; set; }
}
