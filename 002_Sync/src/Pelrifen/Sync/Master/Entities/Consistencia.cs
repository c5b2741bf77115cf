/*
 * Plain data record holding two Key-marked integers, Id and Id_Loja, plus a Data timestamp.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class Consistencia
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        [System.ComponentModel.DataAnnotations.Key]
        public int Id_Loja { get; set; }

        public DateTime Data { get; set; }
    }
}
