/*
 * Options for importing data into a set of stores for one month, with delete and import flags and
 * an optional data source.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class EntradaDadoImportarDTO
{
    private DateTime periodo;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<int> LojasId { get; set; } = new();
    public DateTime Periodo
    {
        get => periodo;
        // Keeps only year and month, so any day becomes the 1st at midnight; until set, the value
        // is DateTime.MinValue.
        set => periodo = new DateTime(value.Year, value.Month, 1);
    }

    public bool ExcluirDadoPlanilha { get; set; }
    public bool ExcluirDadoDigitado { get; set; }
    public bool ImportarGerencial { get; set; }
    public bool ImportarFinanceiro { get; set; }
    public string? FonteDeDados { get; set; }
}
