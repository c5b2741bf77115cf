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
        GridHorizontal,
        // Models the UI's Skeleton component draws, and other spellings the UI uses.
        ARVORE,
        INLINE,
        Grafico,
        GRID = Grid,
        Datagrid = Grid,
        Table = Grid,
        CARD = Card,
        Text = INLINE,
        Chart = Grafico
    }
}
