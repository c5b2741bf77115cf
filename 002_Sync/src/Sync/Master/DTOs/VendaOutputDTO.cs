namespace Sync.Master.DTOs
{
    /// <summary>
    /// Net sales of one store on one day (VendaRepository.BuscarPor).
    /// </summary>
    public class VendaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public decimal VendaLiquida { get; set; }
    }
}
