/*
 * Returns DateTime.UtcNow.Ticks, in 100-nanosecond units, as an id; the overload adds value to
 * that reading.
 */
namespace Pelrifen.Domain.Utils
{
    public static class GlobalID
    {
        public static long Next()
        {
            Task.Delay(10);

            return DateTime.UtcNow.Ticks;
        }

        public static long Next(int value)
        {
            Task.Delay(10);

            return DateTime.UtcNow.Ticks + value;
        }
    }
}
