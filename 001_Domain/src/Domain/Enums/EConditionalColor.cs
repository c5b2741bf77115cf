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
        Cyan,
        // Scales the UI names with no colour of their own here, and other spellings the UI uses.
        Buy,
        Sell,
        Margin,
        RedGreen,
        BlueYellow,
        LightBlue = Blue,
        LightYellow = Yellow,
        LightLilac = Lilac,
        Amber = Yellow,
        Positive = Green,
        Verdes = Green,
        Negative = Red
    }
}
