/*
 * One realized value for an account plan line of a financial statement in a given period, with its
 * PercentualAnaliseVertical.
 */
namespace Pelrifen.Domain.Dtos;

public class DemonstrativoFinanceiroItemOutputDTO
{
    /// <summary>
    /// Backing field for PercentualAnaliseVertical; the property reads and writes it with no
    /// rounding or checks.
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
    public string Tipo { get; set; }
    /// <summary>
    /// Defaults to the local time at construction when not set.
    /// </summary>
    public DateTime Periodo { get; set; } = DateTime.Now;
    public decimal ValorRealizado { get; set; }

    public decimal PercentualAnaliseVertical
    {
        get => percentualAnaliseVertical;
        set => percentualAnaliseVertical = value;
    }
}
