namespace Pelrifen.Domain.Filters
{
    /// <summary>
    /// The period is always held as the first day of its month.
    /// </summary>
    public class IndicadorFilter
    {
        public List<int> LojasId { get; set; }

        public DateTime Periodo
        {
            get
            {
                return periodo;
            }

            set
            {
                // Time of day and day are dropped, e.g. any date in March becomes March 1st.
                periodo = new DateTime(value.Year, value.Month, 1);
            }
        }
        /// <summary>
        /// Starts at the first day of the current month, like every value the setter keeps.
        /// </summary>
        private DateTime periodo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
    }
}
