/*
 * Plain data record: a Key Id, an Id_Rotina, a DataHora timestamp and Descricao text.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class Log
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public int Id_Rotina { get; set; }
        public DateTime DataHora { get; set; }
        public string Descricao { get; set; }
    }
}
