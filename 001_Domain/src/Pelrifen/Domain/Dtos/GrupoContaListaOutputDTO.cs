/*
 * Lists an account group with its company, status, description, layout and type.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
public class GrupoContaListaOutputDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public string Layout { get; set; }
    public string Tipo { get; set; }
}
