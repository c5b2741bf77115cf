namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries one Parametro and its Valor as text, scoped by EmpresaId, LojaId and GrupoId, with a
/// Descricao.
/// </summary>
public class SettingOutputDTO
{
    public int      EmpresaId { get; set; }
    public int      LojaId { get; set; }
    public int      Id { get; set; }
    public int      GrupoId { get; set; }
    public string   Parametro { get; set; }
    public string   Valor { get; set; }
    public string   Descricao { get; set; }
}
