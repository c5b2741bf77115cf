/*
 * Row of table versao as read by VersaoRepository: Id, versao text, Id_Programa.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class Versao
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public string versao { get; set; }

        public int Id_Programa { get; set; }

    }
}
