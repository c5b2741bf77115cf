/*
 * A company's tags as optional collections of tag ids and tag texts.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaTagsOutputDTO
    {
        public int EmpresaId { get; set; }

        public ICollection<string>? TagId { get; set; }

        public ICollection<string>? Tag { get; set; }
    }
}
