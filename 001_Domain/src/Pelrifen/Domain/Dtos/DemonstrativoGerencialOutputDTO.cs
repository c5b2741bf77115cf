/*
 * Holds the header of a management statement: company, store and store number, type, period and a
 * free-text note.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
public class DemonstrativoGerencialOutputDTO
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public int Id { get; set; }
    public string Tipo { get; set; }
    public DateTime Periodo { get; set; }
    public string Observacao { get; set; }
}
