/*
 * Data entry batch for a store and period, with layout, status, record and occurrence counts, an
 * optional sync time and a note.
 */
namespace Pelrifen.Domain.Dtos;

public class EntradaDadoOutputDTO
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public int Id { get; set; }
    public DateTime Periodo { get; set; }
    public string Layout { get; set; }
    public string Status { get; set; }
    public int Registro { get; set; }
    public int Ocorrencia { get; set; }
    public DateTime? DataSync { get; set; }
    public string Observacao { get; set; }
}
