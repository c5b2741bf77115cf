using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    /// <summary>
    /// Status list for the merchandise category screens, using the same "A"/"I" codes as the store
    /// status.
    /// </summary>
    public class MercadologicoAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        public static List<MercadologicoAuxiliaryData> Status()
        {
            return new List<MercadologicoAuxiliaryData>()
            {
                new MercadologicoAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new MercadologicoAuxiliaryData { Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo" },
            };
        }
    }
}
