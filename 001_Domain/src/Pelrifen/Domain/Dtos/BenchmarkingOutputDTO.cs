/*
 * Output shape with Id, Status and Descricao, plus nullable MunicipioId and EstadoId, each paired
 * with its name string.
 */
namespace Pelrifen.Domain.Dtos;

public class BenchmarkingOutputDTO
{
    public int Id { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public int? MunicipioId { get; set; }
    public string Municipio { get; set; }
    public int? EstadoId { get; set; }
    public string Estado { get; set; }
}
