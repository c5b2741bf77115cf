/*
 * Plain record of a store id, its number string and a date.
 */
namespace Pelrifen.Domain.Dtos
{
    public class ConsistenciaPdvDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string NumeroLoja { get; set; }
        public DateTime Data { get; set; }
    }
}
