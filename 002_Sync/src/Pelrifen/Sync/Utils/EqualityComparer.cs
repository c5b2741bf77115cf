/*
 * Compares VendaCustoDTO records by ProdutoId alone, so hashing collections and Distinct treat
 * records for the same product as duplicates.
 */
using Pelrifen.Sync.Master.DTOs.Analytics;

namespace Pelrifen.Sync.Utils
{
    public class EqualityComparer : IEqualityComparer<VendaCustoDTO>
    {
        public bool Equals(VendaCustoDTO? x, VendaCustoDTO? y)
        {
            return x.ProdutoId == y.ProdutoId;
        }

        public int GetHashCode(VendaCustoDTO obj)
        {
            return obj.ProdutoId.GetHashCode();
        }
    }
}
