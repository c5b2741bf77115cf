/*
 * Entity with a Data date whose Id and Id_Loja properties both carry the [Key] attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class Consistencia
    {
        [Key]
        public int Id { get; set; }
        [Key]
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
    }
}
