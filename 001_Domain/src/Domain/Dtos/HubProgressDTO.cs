/*
 * One progress message, numbered by Index, with its origin, action, occurrence and text.
 */
namespace Pelrifen.Domain.Dtos;

public class HubProgressDTO
{
    public int Index { get; set; }
    public string Origem { get; set; } = null!;
    public string Acao { get; set; } = null!;
    public string Ocorrencia { get; set; } = null!;
    public string Mensagem { get; set; } = null!;
}
