/*
 * A timestamped entry for a user that names a routine, the routine's record id, a function and the
 * device type; the company, store and Sincronizado flag are all nullable.
 */
using Pelrifen.Domain.Enums;
using System;

namespace Pelrifen.Domain.Entities;

public partial class TimeLog
{
    public long Id { get; set; }
    public int? EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int UsuarioId { get; set; }
    public DateTime DataHora { get; set; }
    public string? Rotina { get; set; }
    public long? RotinaId { get; set; }
    public string? Funcao { get; set; }
    public EDeviceType Dispositivo { get; set; }
    public bool? Sincronizado { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa? Empresa { get; set; }
    public virtual Usuario Usuario { get; set; } = null!;
}
