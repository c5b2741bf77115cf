/*
 * Log entry for one user action: when (DataHora), which Rotina and optional RotinaId, which
 * Funcao, from which device type, and whether it is Sincronizado.
 */
using Pelrifen.Domain.Enums;
using System;

#nullable disable
namespace Pelrifen.Domain.Entities;

public class TimeLog
{
    public long Id { get; set; }
    /// <summary>
    /// Company and store are nullable here, so an entry can be logged without them.
    /// </summary>
    public int? EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int UsuarioId { get; set; }
    public DateTime DataHora { get; set; }
    public string Rotina { get; set; }
    public long? RotinaId { get; set; }
    public string Funcao { get; set; }
    public EDeviceType Dispositivo { get; set; }
    public bool? Sincronizado { get; set; }

    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
}
