/*
 * Turns two delegates into an IEqualityComparer<T> for LINQ and hashing collections.
 */
namespace Pelrifen.Domain.Utils
{
    public class ComparadorGenerico<T> : IEqualityComparer<T>
    {
        public Func<T, T, bool> MetodoEquals { get; }

        public Func<T, int> MetodoGetHashCode { get; }

        /// <summary>
        /// The two delegates must agree: items that metodoEquals calls equal need the same hash, or
        /// Distinct and HashSet miss duplicates.
        /// </summary>
        public ComparadorGenerico(Func<T, T, bool> metodoEquals, Func<T, int> metodoGetHashCode)
        {
            MetodoEquals = metodoEquals;
            MetodoGetHashCode = metodoGetHashCode;
        }

        public bool Equals(T? x, T? y)
        {
            return MetodoEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return MetodoGetHashCode(obj);
        }
    }
}
