namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// Implicit values from 0, in the order declared.
    /// </summary>
    public enum ESkeletonModelo
    {
        Grid,
        Card,
        Load,
        Painel,
        GridHorizontal
    }
}
