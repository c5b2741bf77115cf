/*
 * One transaction log entry: store, referenced record, form, transaction type, timestamp and name.
 */
namespace Pelrifen.Domain.Dtos;

public class LogTransacaoDTO
{
    public int Id_Loja { get; set; }
    public long Referencia { get; set; }
    public string Formulario { get; set; } = null!;
    public string TipoTransacao { get; set; } = null!;
    public DateTime DataHora { get; set; }
    public string Nome { get; set; } = null!;
}
