using System;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries one logged action by a user at a time and device, with Rotina, Funcao and store number.
/// EmpresaId, LojaId and RotinaId are nullable.
/// </summary>
public class TimeLogOutputDTO
{
    public long         Id { get; set; }
    public int?         EmpresaId { get; set; }
    public int?         LojaId { get; set; }
    public string       NumeroLoja { get; set; }
    public int          UsuarioId { get; set; }
    public string       Nome { get; set; }
    public DateTime     DataHora { get; set; }
    public string       Rotina { get; set; }
    public long?        RotinaId { get; set; }
    public string       Funcao { get; set; }
    public EDeviceType  Dispositivo { get; set; }
}
