namespace Sync.Master.DTOs
{
    /// <summary>
    /// Holds one Descricao with five int Mercadologico columns and a Nivel; nothing here checks
    /// that Nivel agrees with the columns that are filled.
    /// </summary>
    public class MercadologicoOutputDTO
    {
        public int Id { get; set; }
        public int Mercadologico1 { get; set; }
        public int Mercadologico2 { get; set; }
        public int Mercadologico3 { get; set; }
        public int Mercadologico4 { get; set; }
        public int Mercadologico5 { get; set; }
        public int Nivel { get; set; }
        public string Descricao { get; set; }
    }
}
