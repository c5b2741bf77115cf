/*
 * Data record holding a Key Id and a string Chave.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class Token
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public string Chave { get; set; }
    }
}
