/*
 * Entity that VersaoRepository fills from public.versao, reading versao as a string and
 * Id_Programa as an int.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class Versao
    {
        [Key]
        public int Id { get; set; }
        public string? versao { get; set; }
        public int Id_Programa { get; set; }
    }
}
