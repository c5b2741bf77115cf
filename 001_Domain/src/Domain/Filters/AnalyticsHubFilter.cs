namespace Pelrifen.Domain.Filters
{
    /// <summary>
    /// Filter sent with analytics requests; the previous-period dates hold the comparison range
    /// from RangeAnalyticsPreviousDate.
    /// </summary>
    public class AnalyticsHubFilter
    {
        public int ReportCode { get; set; }

        public Version SyncRequired { get; set; }

        public List<int> LojasId { get; set; }

        public List<int> MercadologicosId { get; set; }

        public int? ProdutoId { get; set; }

        public int Mercadologico1 { get; set; }
        
        public int Mercadologico2 { get; set; }

        public int Mercadologico3 { get; set; }

        public int Mercadologico4 { get; set; }

        public int Mercadologico5 { get; set; }

        public int Nivel { get; set; }
        
        public string Mercadologico { get; set; }

        /// <summary>
        /// Passed as tipoPeriodo: 1 compares with last year, 2 with a day interval.
        /// </summary>
        public int TipoPeriodo { get; set; }

        /// <summary>
        /// Passed as tipoCalendario: 1 aligns by date, 2 by weekday.
        /// </summary>
        public int TipoCalendario { get; set; }

        public int TipoExibicao { get; set; }

        public int TopLista { get; set; }

        /// <summary>
        /// Used only with period type 2; zero or less keeps the one-day shift.
        /// </summary>
        public int QuantidadeDias { get; set; }

        public bool ExibirPerda { get; set; }

        public bool ExibirQuebra { get; set; }

        public bool ExibirConsumo { get; set; }

        /// <summary>
        /// Both previous-period dates are derived from the current range and are not user inputs.
        /// </summary>
        public DateTime DataAnteriorInicial { get; set; }

        public DateTime DataAnteriorFinal { get; set; }

        /// <summary>
        /// The UI's names of the previous-period dates.
        /// </summary>
        public DateTime DataAntInicial { get => DataAnteriorInicial; set => DataAnteriorInicial = value; }

        public DateTime DataAntFinal { get => DataAnteriorFinal; set => DataAnteriorFinal = value; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }
    }   
}
