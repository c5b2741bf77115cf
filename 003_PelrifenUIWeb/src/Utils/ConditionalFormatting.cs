/*
 * Maps a value to a color-band class name by placing it among five thresholds taken from its
 * column. The thresholds are the minimum, the average, the maximum, and the two midpoints between
 * the average and each extreme. A name is returned only when the level is 5 and the color is one
 * of the five handled. The name is the band prefix joined to the color.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.UI.Web.Utils;

public static class ConditionalFormatting
{
    /// <summary>
    /// Throws when coluna is empty, because Max and Average do. Example: coluna 10, 20, 60 gives
    /// min 10, average 30 and max 60, with midpoints 45 and 20.
    /// </summary>
    public static string Color(List<decimal> coluna, decimal valor, int nivel, EConditionalColor cor)
    {
        var base_listas = new List<decimal>
        {
            coluna.Max(),
            coluna.Average(),
            coluna.Min(),
        };

        base_listas.Add((base_listas[1] + base_listas[0]) / 2);  // media maximo
        base_listas.Add((base_listas[1] + base_listas[2]) / 2);  // media minimo

        // Sorting puts the five values in ascending order, so indexes 0 to 4 become the minimum,
        // the minimum–average midpoint, the average, the average–maximum midpoint and the maximum;
        // in the example, 10, 20, 30, 45, 60.
        base_listas.Sort();

        if (cor == EConditionalColor.Green && nivel == 5)
        {
            // The lowest band starts just above zero rather than at the minimum. In the example, 5
            // gives min-green and 25 gives avg-green, while zero, negatives and anything above 60
            // fall through.
            if (valor > 0 && valor <= base_listas[0])
                return "min-green"; 
            else if (valor > base_listas[0] && valor <= base_listas[1])
                return "avg-min-green";
            else if (valor > base_listas[1] && valor <= base_listas[2])
                return "avg-green";
            else if (valor > base_listas[2] && valor <= base_listas[3])
                return "avg-max-green";
            else if (valor > base_listas[3] && valor <= base_listas[4])
                return "max-green";
        }

        // Same bands as the green block, differing only in the suffix.
        if (cor == EConditionalColor.SeaGreen && nivel == 5)
        {
            if (valor > 0 && valor <= base_listas[0])
                return "min-seagreen";
            else if (valor > base_listas[0] && valor <= base_listas[1])
                return "avg-min-seagreen";
            else if (valor > base_listas[1] && valor <= base_listas[2])
                return "avg-seagreen";
            else if (valor > base_listas[2] && valor <= base_listas[3])
                return "avg-max-seagreen";
            else if (valor > base_listas[3] && valor <= base_listas[4])
                return "max-seagreen";
        }

        if (cor == EConditionalColor.LightBlue && nivel == 5)
        {
            if (valor > 0 && valor <= base_listas[0])
                return "min-lightblue";
            else if (valor > base_listas[0] && valor <= base_listas[1])
                return "avg-min-lightblue";
            else if (valor > base_listas[1] && valor <= base_listas[2])
                return "avg-lightblue";
            else if (valor > base_listas[2] && valor <= base_listas[3])
                return "avg-max-lightblue";
            else if (valor > base_listas[3] && valor <= base_listas[4])
                return "max-lightblue";
        }

        if (cor == EConditionalColor.LightYellow && nivel == 5)
        {
            if (valor > 0 && valor <= base_listas[0])
                return "min-lightyellow";
            else if (valor > base_listas[0] && valor <= base_listas[1])
                return "avg-min-lightyellow";
            else if (valor > base_listas[1] && valor <= base_listas[2])
                return "avg-lightyellow";
            else if (valor > base_listas[2] && valor <= base_listas[3])
                return "avg-max-lightyellow";
            else if (valor > base_listas[3] && valor <= base_listas[4])
                return "max-lightyellow";
        }

        if (cor == EConditionalColor.LightLilac && nivel == 5)
        {
            if (valor > 0 && valor <= base_listas[0])
                return "min-lightlilac";
            else if (valor > base_listas[0] && valor <= base_listas[1])
                return "avg-min-lightlilac";
            else if (valor > base_listas[1] && valor <= base_listas[2])
                return "avg-lightlilac";
            else if (valor > base_listas[2] && valor <= base_listas[3])
                return "avg-max-lightlilac";
            else if (valor > base_listas[3] && valor <= base_listas[4])
                return "max-lightlilac";
        }

        // Reached for any level other than 5, any other color, or a value outside every band.
        return string.Empty;
    }
}
