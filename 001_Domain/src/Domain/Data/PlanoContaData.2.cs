#nullable disable
using Domain.Entities;
using Domain.Enums;

namespace Domain.Data
{
    public partial class PlanoContaData
    {
        /// <summary>
        /// Empty constructor; the class is partial, so any other members come from its other
        /// declarations.
        /// </summary>
        public PlanoContaData()
        {
        }
    }
}
