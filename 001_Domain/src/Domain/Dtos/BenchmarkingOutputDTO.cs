/*
 * Output row with status and description, plus optional municipality and state ids and names that
 * stay null when absent.
 */
namespace Pelrifen.Domain.Dtos;

public class BenchmarkingOutputDTO
{
    public int Id { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public int? MunicipioId { get; set; }
    public string? Municipio { get; set; }
    public int? EstadoId { get; set; }
    public string? Estado { get; set; }
}
