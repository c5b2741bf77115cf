/*
 * Plain record pairing a store number and an ETipoRotina with a value and the Informacao, Detalhe
 * and Acao trio that the panel analyses also set.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class MetricaQualidadeDadoDTO
{
    public int Id { get; set; }
    public string? NumeroLoja {  get; set; }
    public ETipoRotina Rotina {  get; set; }
    public string Valor { get; set; }
    public ETipoInformacao Informacao { get; set; }
    public string Detalhe { get; set; }
    public string? Acao { get; set; }
}
