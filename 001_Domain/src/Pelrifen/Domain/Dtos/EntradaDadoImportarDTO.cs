/*
 * Holds the options for an import run: the target stores, the month, which existing data to delete
 * and which kinds of data to import.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
public class EntradaDadoImportarDTO
{
    public List<int> LojasId { get; set; }
    private DateTime periodo;
    public DateTime Periodo
    {
        get { return periodo; }
        // Any date and time assigned here is stored as midnight on day 1 of its month.
        set { periodo = new DateTime(value.Year, value.Month, 1); ; }
    }
    public bool ExcluirDadoPlanilha { get; set; }
    public bool ExcluirDadoDigitado { get; set; }
    public bool ImportarGerencial { get; set; }
    public bool ImportarFinanceiro { get; set; }
    public string FonteDeDados { get; set; }
}
