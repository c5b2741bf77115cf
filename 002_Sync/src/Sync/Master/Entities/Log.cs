/*
 * Entity for one log entry: a [Key] Id, the Id_Rotina it belongs to, a DataHora timestamp and
 * optional Descricao text.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class Log
    {
        [Key]
        public int Id { get; set; }

        public int Id_Rotina { get; set; }

        public DateTime DataHora { get; set; }

        public string? Descricao { get; set; }
    }
}
