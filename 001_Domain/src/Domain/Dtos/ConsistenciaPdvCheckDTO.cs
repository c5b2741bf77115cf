/*
 * Store check result: store id and number, a date and a boolean status.
 */
namespace Pelrifen.Domain.Dtos;

public class ConsistenciaPdvCheckDTO
{
    public int Id { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public DateTime Data { get; set; }
    public bool Status { get; set; }
}
