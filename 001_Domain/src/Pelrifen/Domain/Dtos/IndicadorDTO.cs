/*
 * Holds one dated indicator value for a company, with its id and description.
 */
namespace Pelrifen.Domain.Dtos
{
    public class IndicadorDTO
    {
        public int EmpresaId { get; set; }
        public int Id { get; set; }
        public string Descricao { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }
}
