/*
 * Gostei, the only reaction, starts at 1, so the default 0 names no member.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EPostReacaoType
    {
        Gostei = 1
    }
}
