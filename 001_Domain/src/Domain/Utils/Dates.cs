/*
 * Static date helpers for reporting ranges. They give a month's bounds, comparison windows one
 * month or one year back (optionally moved to match a weekday), the previous-period pair for
 * analytics settings, and ways to place a day of the month in tens, seven-day blocks or at the
 * next Sunday. RangeAnalyticsPreviousDate is the only method that calls others; it picks
 * RangeOldYearsDayOfWeek or RangePreviousDateDayOfWeek by its type codes. The helpers share no
 * state. Tuple results hold the start in Item1 and the end in Item2, and all but RangeDate keep
 * the input's time of day.
 */
namespace Pelrifen.Domain.Utils
{
    public static class Dates
    {
        #region Tuple<DateTime, DateTime> = RangeDate - Data Inicial e Final no Mês
        /// <summary>
        /// Start is midnight on day 1, and end is 23:59:00 on the last day with seconds at zero.
        /// For a 30-day month the pair runs from day 1 00:00 to day 30 23:59.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangeDate(this DateTime data)
        {
            DateTime dateStart = new DateTime(data.Year, data.Month, 1);
            DateTime dateEnd = new DateTime(data.Year, data.Month, DateTime.DaysInMonth(data.Year, data.Month), 23, 59, 0);

            return new Tuple<DateTime, DateTime>(dateStart, dateEnd);
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangeOldMonthsDayOfWeek - Ir para determinada data do mês baseado no Dia Inicial e no Dia Final em relação ao dia da semana passado
        /// <summary>
        /// Goes back one calendar month, then steps back a day at a time, at most six, until the
        /// weekday matches data's. For example, if data is a Wednesday and the same date last month
        /// is a Friday, the start moves back two days. The end adds data's own month length less
        /// one.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangeOldMonthsDayOfWeek(DateTime data)
        {
            try
            {
                DateTime range = data.AddMonths(-1);

                while (data.DayOfWeek != range.DayOfWeek)
                {
                    range = range.AddDays(-1);
                }

                var daysInMonth = DateTime.DaysInMonth(data.Year, data.Month);

                DateTime dateEnd = range.AddDays(daysInMonth - 1);

                return new Tuple<DateTime, DateTime>(range, dateEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangeOldMonthsPeriod - Ir do mês inicial até o final do mesmo mês
        /// <summary>
        /// Start is data one month back, with the day clamped to that month's length, and the
        /// window spans that month's length. For example, data on the 15th after a 30-day month
        /// gives the 15th of that month through the 14th of data's month.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangeOldMonthsPeriod(DateTime data)
        {
            try
            {
                DateTime dateStart = data.AddMonths(-1);

                var daysInMonth = DateTime.DaysInMonth(dateStart.Year, dateStart.Month);

                DateTime dateEnd = dateStart.AddDays(daysInMonth - 1);

                return new Tuple<DateTime, DateTime>(dateStart, dateEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangeOldYearsDayOfWeek - Ir para determinada data do ano baseado no Dia Inicial e no Dia Final em relação ao dia da semana passado
        /// <summary>
        /// Goes back one year, then steps forward, not back as the monthly version does, until the
        /// weekday matches. Since a year back lands one or two weekdays earlier, this usually adds
        /// one or two days. The end again adds data's month length less one.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangeOldYearsDayOfWeek(DateTime data)
        {
            try
            {
                DateTime range = data.AddYears(-1);

                while (data.DayOfWeek != range.DayOfWeek)
                {
                    range = range.AddDays(1);
                }

                var daysInMonth = DateTime.DaysInMonth(data.Year, data.Month);

                DateTime dateEnd = range.AddDays(daysInMonth - 1);

                return new Tuple<DateTime, DateTime>(range, dateEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangePreviousDateDayOfWeek - Ir para determinada data X dias anterior - Buscar Data Inicial e a Data Inicial sendo o Dia da Semana - Complemento - Faz a subtração na data inicial entregando a data inicial igual ao dia da semana desejado, pegando o último dia da semana
        /// <summary>
        /// Starts dias days before data, steps back to data's weekday, and spans dias days. With
        /// dias 7 no step is needed, giving data-7 to data-1. With dias 10 the start lands three
        /// weekdays off and steps back four more, giving data-14 to data-5.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangePreviousDateDayOfWeek(DateTime data, int dias)
        {
            try
            {
                DateTime dateStart = data.AddDays(-dias);

                while (data.DayOfWeek != dateStart.DayOfWeek)
                {
                    dateStart = dateStart.AddDays(-1);
                }

                DateTime dateEnd = dateStart.AddDays(dias - 1);

                return new Tuple<DateTime, DateTime>(dateStart, dateEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangeOldYearsPeriod - Ir do mês inicial equivalente para o ano passado até o final do mês
        /// <summary>
        /// Like RangeOldMonthsPeriod but one year back. A 29 February start becomes the 28th of the
        /// year before.
        /// </summary>
        public static Tuple<DateTime, DateTime> RangeOldYearsPeriod(DateTime data)
        {
            try
            {
                DateTime dateStart = data.AddYears(-1);

                var daysInMonth = DateTime.DaysInMonth(dateStart.Year, dateStart.Month);

                DateTime dateEnd = dateStart.AddDays(daysInMonth - 1);

                return new Tuple<DateTime, DateTime>(dateStart, dateEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Tuple<DateTime, DateTime> = RangeAnalyticsPreviousDate - Retornar Tupla Data Inicial e Final para o modelo Período Anterior - TipoPeriodo = Mês ou Intervalo de Dias, [TipoCalendario: Data ou Dia da semana] [Intervalo de Dias],  [DataInicialAnalytics], [DataFinalAnalytics]
        /// <summary>
        /// Begins with both dates shifted back one day, which is the result for any combination not
        /// handled below. For tipoPeriodo 1, tipoCalendario 1 moves each date back a year, and 2
        /// moves each to Item1 of RangeOldYearsDayOfWeek. For tipoPeriodo 2, nothing changes unless
        /// quantidadeDias is above zero, and both cases then ignore dataFinal. In that case
        /// tipoCalendario 1 gives the quantidadeDias days just before dataInicial, so 7 gives
        /// dataInicial-7 to dataInicial-1; tipoCalendario 2 uses RangePreviousDateDayOfWeek.
        /// </summary>
        public static (DateTime DataInicial, DateTime DataFinal) RangeAnalyticsPreviousDate(int tipoPeriodo, int tipoCalendario, int quantidadeDias, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                DateTime DataInicial = dataInicial.AddDays(-1);
                DateTime DataFinal = dataFinal.AddDays(-1);

                if (tipoPeriodo == 1)
                {
                    switch (tipoCalendario)
                    {
                        case 1:
                            DataInicial = dataInicial.AddYears(-1);
                            DataFinal = dataFinal.AddYears(-1);
                            break;
                        case 2:
                            DataInicial = Dates.RangeOldYearsDayOfWeek(dataInicial).Item1;
                            DataFinal = Dates.RangeOldYearsDayOfWeek(dataFinal).Item1;
                            break;
                    }

                    return (DataInicial, DataFinal);
                }

                if (tipoPeriodo == 2)
                {
                    if (quantidadeDias > 0)
                    {
                        switch (tipoCalendario)
                        {
                            case 1:
                                DataInicial = dataInicial.AddDays(-quantidadeDias);
                                DataFinal = DataInicial.AddDays(quantidadeDias - 1);
                                break;
                            case 2:
                                var RangeDate = Dates.RangePreviousDateDayOfWeek(dataInicial, quantidadeDias);

                                DataInicial = RangeDate.Item1;
                                DataFinal = RangeDate.Item2;

                                break;
                        }
                    }
                }

                return (DataInicial, DataFinal);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region int = LastPeriod - Último Período
        /// <summary>
        /// The switch counts the days to the next Sunday after data, seven when data is itself a
        /// Sunday, and the method returns that day of the month. From day 25 on it returns the
        /// month's last day instead. For example, a Wednesday the 10th gives 14.
        /// </summary>
        public static int LastPeriod(DateTime data)
        {
            var daysInMonth = DateTime.DaysInMonth(data.Year, data.Month);

            int lastPeriod = 0;

            switch (data.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    lastPeriod = 7;
                    break;
                case DayOfWeek.Monday:
                    lastPeriod = 6;
                    break;
                case DayOfWeek.Tuesday:
                    lastPeriod = 5;
                    break;
                case DayOfWeek.Wednesday:
                    lastPeriod = 4;
                    break;
                case DayOfWeek.Thursday:
                    lastPeriod = 3;
                    break;
                case DayOfWeek.Friday:
                    lastPeriod = 2;
                    break;
                case DayOfWeek.Saturday:
                    lastPeriod = 1;
                    break;
            }

            if (data.Day >= 25)
            {
                return daysInMonth;
            }

            return data.AddDays(lastPeriod).Day;
        }
        #endregion

        #region int Dezena - Subdividir o mês em 3 partes
        /// <summary>
        /// Days 1–10 give 1, 11–20 give 2, and 21 onward give 3.
        /// </summary>
        public static int Dezena(DateTime data)
        {
            try
            {
                int dia = data.Day;

                if (dia == 1 || dia <= 10)
                {
                    return 1;
                }
                else if (dia == 11 || dia <= 20)
                {
                    return 2;
                }
                else if (dia >= 21)
                {
                    return 3;
                }

                return 0;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region int Semana - Subdividir o mês em 5 partes
        /// <summary>
        /// Counts seven-day blocks from the 1st, not calendar weeks. Days 1–7 give 1, 8–14 give 2,
        /// 15–21 give 3, 22–28 give 4, and 29–31 give 5.
        /// </summary>
        public static int Semana(DateTime data)
        {
            try
            {
                int dia = data.Day;

                if (dia == 1 || dia <= 7)
                {
                    return 1;
                }
                else if (dia == 8 || dia <= 14)
                {
                    return 2;
                }
                else if (dia == 15 || dia <= 21)
                {
                    return 3;
                }
                else if (dia == 22 || dia <= 28)
                {
                    return 4;
                }
                else if (dia >= 21)
                {
                    return 5;
                }

                return 0;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region bool = AnoBissexto - Último dia não segue o sequência correta (31, 28, 31...)
        /// <summary>
        /// Reads only data.Day. It returns true when Day - 1 exceeds 1, so days 1 and 2 give false
        /// and day 3 onward gives true.
        /// </summary>
        public static bool AnoBissexto(DateTime data)
        {
            try
            {
                var dia = data.Day - 1;

                return dia > 1;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
    }
}
