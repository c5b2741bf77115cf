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
        /// The initial value bypasses the setter, so it keeps today's day and time until assigned.
        /// </summary>
        private DateTime periodo = DateTime.Now;
    }
}
