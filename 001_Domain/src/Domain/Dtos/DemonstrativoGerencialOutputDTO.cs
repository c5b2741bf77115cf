/*
 * Header of a management statement: company, store and its number, id, type, period and a note.
 */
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
