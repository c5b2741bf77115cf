/*
 * Alerta starts at 1, so Analise is 2 and 0 names no member.
 */
namespace Pelrifen.Domain.Enums
{
    public enum ETipoAnalise
    {
        Alerta = 1,
        Analise
    }
}
