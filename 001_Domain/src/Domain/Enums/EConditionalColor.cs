namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// Implicit values from 0, so inserting a colour shifts the numbers after it.
    /// </summary>
    public enum EConditionalColor
    {
        Blue,
        Green,
        Red,
        SeaGreen,
        Yellow,
        Lilac,
        Cyan
    }
}
