/*
 * Records a user's connection time for a company and store, with the device type and a required
 * version string.
 */
using Pelrifen.Domain.Enums;
using System;

namespace Pelrifen.Domain.Entities;

public partial class TimeLogConnection
{
    public long Id { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int UsuarioId { get; set; }
    public DateTime DataHora { get; set; } 
    public EDeviceType Dispositivo { get; set; }
    public string Versao { get; set; } = null!;

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;
    public virtual Usuario Usuario { get; set; } = null!;
}
