/*
 * Ties an EntradaDadoId to a DemonstrativoFinanceiro, repeating its EmpresaId and LojaId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Entities;

public class DemonstrativoFinanceiroDetalhe
{
 public int EmpresaId { get; set; }

 public int LojaId { get; set; }

 public int DemonstrativoFinanceiroId { get; set; }

 public int EntradaDadoId { get; set; }

 public virtual DemonstrativoFinanceiro DemonstrativoFinanceiro { get; set; }
}
