/*
 * Carries one progress message, with its index, origin, action and occurrence.
 */
namespace Pelrifen.Domain.Dtos;
public class HubProgressDTO
{
    public int Index { get; set; }
    public string Origem { get; set; }
    public string Acao { get; set; }
    public string Ocorrencia { get; set; }
    public string Mensagem { get; set; }
}
