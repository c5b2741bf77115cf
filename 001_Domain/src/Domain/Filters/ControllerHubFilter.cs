/*
 * Holds a controller report request: store ids, an EControllerReports code, a top-N count starting
 * at 10, display and fetch flags, and a date window.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Filters
{
    public class ControllerHubFilter
    {
        public List<int> LojasId { get; set; }

        public Version SyncRequired { get; set; }

        public EControllerReports ReportCode { get; set; }

        public int TopLista { get; set; } = 10;

        public bool ExibirTotalDespesa { get; set; }
        
        public bool ExibirTotalFornecedor { get; set; }

        public bool BuscarRecebivelContrato { get; set; }

        public bool BuscarRecebivelVerba { get; set; }

        public DateTime DataInicial { get; set; } = DateTime.Today;

        /// <summary>
        /// Nine days after DataInicial's default of today, so the default window spans ten days
        /// counting both ends.
        /// </summary>
        public DateTime DataFinal { get; set; } = DateTime.Today.AddDays(9);
    }
}
