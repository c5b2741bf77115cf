/*
 * Entity holding a [Key] Id and an optional Chave string.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class Token
    {
        [Key]
        public int Id { get; set; }
        public string? Chave { get; set; }
    }
}
