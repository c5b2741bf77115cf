/*
 * Store id, store number and a date for one record.
 */
namespace Pelrifen.Domain.Dtos;

public class ConsistenciaPdvDTO
{
    public int Id { get; set; }
    public int Id_Loja { get; set; }
    public string NumeroLoja { get; set; }
    public DateTime Data { get; set; }
}
