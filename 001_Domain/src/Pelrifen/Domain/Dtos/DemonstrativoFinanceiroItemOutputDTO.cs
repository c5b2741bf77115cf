/*
 * Output row for one statement item: its position (Item, Grupo, SubGrupo), optional group and plan
 * ids, a period, a type, a realised value and a vertical-analysis percentage.
 */
namespace Pelrifen.Domain.Dtos;

public class DemonstrativoFinanceiroItemOutputDTO
{
    /// <summary>
    /// Backing field for PercentualAnaliseVertical, which reads and writes it with no checks or
    /// rounding.
    /// </summary>
    private decimal percentualAnaliseVertical;

    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int DemonstrativoFinanceiroId { get; set; }
    public int Item { get; set; }
    public int Grupo { get; set; }
    public int SubGrupo { get; set; }
    public int? GrupoContaId { get; set; }
    public int? PlanoContaId { get; set; }
    public string PlanoConta { get; set; }
    /// <summary>
    /// Set to local DateTime.Now at construction, so an unset Periodo is the creation time, not
    /// DateTime.MinValue.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
    public string Tipo { get; set; }
    public decimal ValorRealizado { get; set; }

    public decimal PercentualAnaliseVertical
    {
        get { return percentualAnaliseVertical; }
        set { percentualAnaliseVertical = value; }
    }
}
