/*
 * Describes a scheduled trigger with its job, action, condition and schedule fields. As a record,
 * it compares instances by property values, not by reference. The schedule strings stay null until
 * set, and RecurringJob defaults to false.
 */
namespace Pelrifen.Domain.Dtos;

public record GatilhoOutputDTO
{
    public int Id { get; set; }
    public long JobId { get; set; }
    public string Status { get; set; } = null!;
    public string Acao { get; set; } = null!;
    public string Rotina { get; set; } = null!;
    public string Informacao { get; set; } = null!;
    public string Condicao { get; set; } = null!;
    public string DiasSemana { get; set; } = null!;
    public string Meses { get; set; } = null!;
    public string DiasMes { get; set; } = null!;
    public string Hora { get; set; } = null!;
    public int QuantidadeLoja { get; set; }
    public int QuantidadeUsuario { get; set; }
    public bool RecurringJob { get; set; } = false;
}
