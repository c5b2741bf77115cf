/*
 * Adds an empty parameterless constructor to the partial PlanoContaData class.
 */
#nullable disable
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Data
{
    public partial class PlanoContaData
    {
        public PlanoContaData()
        {
        }
    }
}
