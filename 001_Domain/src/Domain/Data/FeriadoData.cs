/*
 * Builds an in-memory calendar of fixed-date holidays from 2000 through 2030 and returns it as a
 * list of FeriadoData entries. Each entry pairs a holiday date with the day before it and a
 * Portuguese description. The class is both the entry type and the source of the table. Feriados
 * reads no instance state, so calling it on any instance, including one made with the empty
 * constructor, yields the same 248 entries. Every call allocates a fresh list and fresh entries,
 * so callers own what they receive, and nothing is cached or shared between calls.
 */
using System;
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    /// <summary>
    /// Serves as a plain mutable record of date, preceding day and description, and also as the
    /// factory for the full table. All three properties have public setters with no validation, so
    /// any combination of values can be assigned after construction.
    /// </summary>
    public class FeriadoData
    {
        /// <summary>
        /// Leaves every property at its default: Data and PreFeriado become DateTime.MinValue
        /// (midnight, 1 January of year 1) and Descricao stays null, so an instance built here and
        /// never filled matches no table entry. Feriados calls this constructor for each entry and
        /// fills the properties through object initializers.
        /// </summary>
        public FeriadoData() { }

        /// <summary>
        /// The holiday date, built with the year-month-day constructor, so its time of day is
        /// midnight and its Kind is Unspecified. A value that carries a time, such as DateTime.Now,
        /// equals it only at exactly midnight, so compare against that value's Date part instead.
        /// No two entries in the table share this value.
        /// </summary>
        public DateTime Data { get; set; }
        /// <summary>
        /// The day before Data in every table entry, stored as its own value rather than computed
        /// when read. Setting Data later does not move it, so the two drift apart if a caller
        /// changes one without the other. Like Data, it is midnight with Kind Unspecified.
        /// </summary>
        public DateTime PreFeriado { get; set; }
        /// <summary>
        /// Portuguese name of the holiday. Some names contain accented letters such as ê and ã, so
        /// an exact string comparison needs the same characters in the same Unicode form. The same
        /// eight names repeat in every year, so this value identifies a holiday but not its year.
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Returns 248 entries: 31 years (2000 to 2030 inclusive) times eight holidays, in
        /// ascending Data order within and across years. Every year block lists the same eight
        /// holidays in the same order. So the entry for year Y at position P (0 for Ano Novo
        /// through 7 for Natal) sits at index (Y - 2000) * 8 + P; for example, Natal 2010 is at 10
        /// * 8 + 7 = 87. Only these years are covered, so a lookup by a date before 2000 or after
        /// 2030 finds nothing.
        /// </summary>
        public List<FeriadoData> Feriados() 
        {
            // Created with default capacity, so it reallocates as entries are added, passing
            // capacities 4, 8, 16, 32, 64 and 128 before ending at 256 for 248 entries. A new list
            // and 248 new entries are built on each call.
            List<FeriadoData> result = new List<FeriadoData>();

            // First entry, and the only one whose PreFeriado lies outside the covered years: 31
            // December 1999, the day before 1 January 2000. A caller scanning PreFeriado values
            // sees this one date from 1999, while every Data falls between 2000 and 2030. Each
            // year block starts with this holiday, which is why the index formula gives it
            // position 0.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 1, 1), PreFeriado = new DateTime(1999, 12, 31), Descricao = "Ano Novo"});
            // Position 1 of each year block, and its PreFeriado stays in the same month because
            // the day before the 21st is the 20th. Dates are kept as given whatever their weekday,
            // so no entry is moved when it falls on a weekend.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 4, 21), PreFeriado = new DateTime(2000, 4, 20), Descricao = "Tiradentes" });
            // Position 2, where the preceding day crosses into the previous month: one day before
            // 1 May is 30 April, since April has 30 days. Both dates are separate literals, so
            // editing one does not change the other.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 5, 1), PreFeriado = new DateTime(2000, 4, 30), Descricao = "Dia do Trabalhador" });
            // Position 3. This holiday and the four after it in each year all have their preceding
            // day in the same month. So only Ano Novo and Dia do Trabalhador cross a month
            // boundary, and only Ano Novo crosses a year boundary.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 9, 7), PreFeriado = new DateTime(2000, 9, 6), Descricao = "Independência do Brasil" });
            // Position 4. Each of the eight holidays keeps the same month and day in all 31 years,
            // so the table is the same eight month-day pairs stamped with each year from 2000 to
            // 2030.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 10, 12), PreFeriado = new DateTime(2000, 10, 11), Descricao = "Padroeira do Brasil" });
            // Position 5. Its PreFeriado, 1 November, is not a Data anywhere in the table. The
            // same holds for every PreFeriado: no preceding day (31 Dec, 20 Apr, 30 Apr, 6 Sep, 11
            // Oct, 1 Nov, 14 Nov, 24 Dec) coincides with a holiday. So no date in this list is
            // both a holiday and the day before one.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 11, 2), PreFeriado = new DateTime(2000, 11, 1), Descricao = "Finados" });
            // Position 6. Grouping Data by month gives November two entries per year, and one each
            // for January, April, May, September, October and December.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 11, 15), PreFeriado = new DateTime(2000, 11, 14), Descricao = "Proclamação da República" });
            // Position 7 and the last entry of each year block. The next block opens with 1
            // January of the following year, so the whole list is in ascending order without an
            // explicit sort.
            result.Add(new FeriadoData() { Data = new DateTime(2000, 12, 25), PreFeriado = new DateTime(2000, 12, 24), Descricao = "Natal" });

            // Start of the 2001 block, at index 8. Its PreFeriado, 31 December 2000, falls in the
            // previous calendar year, so filtering by PreFeriado.Year and by Data.Year gives
            // different sets. For example, PreFeriado.Year == 2000 yields the seven 2000 entries
            // after Ano Novo plus this Ano Novo 2001, still eight in all. PreFeriado.Year == 1999
            // yields only one entry.
            result.Add(new FeriadoData() { Data = new DateTime(2001, 1, 1), PreFeriado = new DateTime(2000, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 4, 21), PreFeriado = new DateTime(2001, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 5, 1), PreFeriado = new DateTime(2001, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 9, 7), PreFeriado = new DateTime(2001, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 10, 12), PreFeriado = new DateTime(2001, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 11, 2), PreFeriado = new DateTime(2001, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 11, 15), PreFeriado = new DateTime(2001, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2001, 12, 25), PreFeriado = new DateTime(2001, 12, 24), Descricao = "Natal" });

            // 2002 block, indexes 16 to 23. A dictionary keyed by Descricao would throw on the
            // duplicate Add at index 8, where Ano Novo repeats the name from index 0. A key
            // combining Data.Year with Descricao is unique across the table, as is Data alone.
            result.Add(new FeriadoData() { Data = new DateTime(2002, 1, 1), PreFeriado = new DateTime(2001, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 4, 21), PreFeriado = new DateTime(2002, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 5, 1), PreFeriado = new DateTime(2002, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 9, 7), PreFeriado = new DateTime(2002, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 10, 12), PreFeriado = new DateTime(2002, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 11, 2), PreFeriado = new DateTime(2002, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 11, 15), PreFeriado = new DateTime(2002, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2002, 12, 25), PreFeriado = new DateTime(2002, 12, 24), Descricao = "Natal" });

            // 2003 block, indexes 24 to 31. Entries carry no weekday; a caller needing one
            // computes Data.DayOfWeek, which for 1 January 2000 gives Saturday.
            result.Add(new FeriadoData() { Data = new DateTime(2003, 1, 1), PreFeriado = new DateTime(2002, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 4, 21), PreFeriado = new DateTime(2003, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 5, 1), PreFeriado = new DateTime(2003, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 9, 7), PreFeriado = new DateTime(2003, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 10, 12), PreFeriado = new DateTime(2003, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 11, 2), PreFeriado = new DateTime(2003, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 11, 15), PreFeriado = new DateTime(2003, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2003, 12, 25), PreFeriado = new DateTime(2003, 12, 24), Descricao = "Natal" });

            // 2004 block, indexes 32 to 39. 2004 is a leap year, like 2000 and every fourth year
            // through 2028. No Data or PreFeriado falls in February, so leap years leave every
            // entry unchanged.
            result.Add(new FeriadoData() { Data = new DateTime(2004, 1, 1), PreFeriado = new DateTime(2003, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 4, 21), PreFeriado = new DateTime(2004, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 5, 1), PreFeriado = new DateTime(2004, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 9, 7), PreFeriado = new DateTime(2004, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 10, 12), PreFeriado = new DateTime(2004, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 11, 2), PreFeriado = new DateTime(2004, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 11, 15), PreFeriado = new DateTime(2004, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2004, 12, 25), PreFeriado = new DateTime(2004, 12, 24), Descricao = "Natal" });

            // 2005 block, indexes 40 to 47. Because Data is ascending and unique, the list can be
            // searched by binary search on Data. It can also be loaded into a dictionary keyed by
            // Data without key collisions.
            result.Add(new FeriadoData() { Data = new DateTime(2005, 1, 1), PreFeriado = new DateTime(2004, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 4, 21), PreFeriado = new DateTime(2005, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 5, 1), PreFeriado = new DateTime(2005, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 9, 7), PreFeriado = new DateTime(2005, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 10, 12), PreFeriado = new DateTime(2005, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 11, 2), PreFeriado = new DateTime(2005, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 11, 15), PreFeriado = new DateTime(2005, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2005, 12, 25), PreFeriado = new DateTime(2005, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2006, 1, 1), PreFeriado = new DateTime(2005, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 4, 21), PreFeriado = new DateTime(2006, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 5, 1), PreFeriado = new DateTime(2006, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 9, 7), PreFeriado = new DateTime(2006, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 10, 12), PreFeriado = new DateTime(2006, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 11, 2), PreFeriado = new DateTime(2006, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 11, 15), PreFeriado = new DateTime(2006, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2006, 12, 25), PreFeriado = new DateTime(2006, 12, 24), Descricao = "Natal" });

            // 2007 block, indexes 56 to 63. DateTime equality compares ticks and ignores Kind. So
            // a Local or Utc value at midnight on 12 October 2007 still equals the Data stored
            // here.
            result.Add(new FeriadoData() { Data = new DateTime(2007, 1, 1), PreFeriado = new DateTime(2006, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 4, 21), PreFeriado = new DateTime(2007, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 5, 1), PreFeriado = new DateTime(2007, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 9, 7), PreFeriado = new DateTime(2007, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 10, 12), PreFeriado = new DateTime(2007, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 11, 2), PreFeriado = new DateTime(2007, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 11, 15), PreFeriado = new DateTime(2007, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2007, 12, 25), PreFeriado = new DateTime(2007, 12, 24), Descricao = "Natal" });

            // 2008 block, indexes 64 to 71. Data.Date equals Data for every entry because none has
            // a time part, so only the value being compared needs truncating with Date.
            result.Add(new FeriadoData() { Data = new DateTime(2008, 1, 1), PreFeriado = new DateTime(2007, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 4, 21), PreFeriado = new DateTime(2008, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 5, 1), PreFeriado = new DateTime(2008, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 9, 7), PreFeriado = new DateTime(2008, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 10, 12), PreFeriado = new DateTime(2008, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 11, 2), PreFeriado = new DateTime(2008, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 11, 15), PreFeriado = new DateTime(2008, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2008, 12, 25), PreFeriado = new DateTime(2008, 12, 24), Descricao = "Natal" });

            // 2009 block, indexes 72 to 79. The holidays of any single year are always the eight
            // consecutive entries starting at (Y - 2000) * 8, so GetRange(72, 8) returns exactly
            // these.
            result.Add(new FeriadoData() { Data = new DateTime(2009, 1, 1), PreFeriado = new DateTime(2008, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 4, 21), PreFeriado = new DateTime(2009, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 5, 1), PreFeriado = new DateTime(2009, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 9, 7), PreFeriado = new DateTime(2009, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 10, 12), PreFeriado = new DateTime(2009, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 11, 2), PreFeriado = new DateTime(2009, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 11, 15), PreFeriado = new DateTime(2009, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2009, 12, 25), PreFeriado = new DateTime(2009, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2010, 1, 1), PreFeriado = new DateTime(2009, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 4, 21), PreFeriado = new DateTime(2010, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 5, 1), PreFeriado = new DateTime(2010, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 9, 7), PreFeriado = new DateTime(2010, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 10, 12), PreFeriado = new DateTime(2010, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 11, 2), PreFeriado = new DateTime(2010, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 11, 15), PreFeriado = new DateTime(2010, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2010, 12, 25), PreFeriado = new DateTime(2010, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2011, 1, 1), PreFeriado = new DateTime(2010, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 4, 21), PreFeriado = new DateTime(2011, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 5, 1), PreFeriado = new DateTime(2011, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 9, 7), PreFeriado = new DateTime(2011, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 10, 12), PreFeriado = new DateTime(2011, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 11, 2), PreFeriado = new DateTime(2011, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 11, 15), PreFeriado = new DateTime(2011, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2011, 12, 25), PreFeriado = new DateTime(2011, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2012, 1, 1), PreFeriado = new DateTime(2011, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 4, 21), PreFeriado = new DateTime(2012, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 5, 1), PreFeriado = new DateTime(2012, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 9, 7), PreFeriado = new DateTime(2012, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 10, 12), PreFeriado = new DateTime(2012, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 11, 2), PreFeriado = new DateTime(2012, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 11, 15), PreFeriado = new DateTime(2012, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2012, 12, 25), PreFeriado = new DateTime(2012, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2013, 1, 1), PreFeriado = new DateTime(2012, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 4, 21), PreFeriado = new DateTime(2013, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 5, 1), PreFeriado = new DateTime(2013, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 9, 7), PreFeriado = new DateTime(2013, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 10, 12), PreFeriado = new DateTime(2013, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 11, 2), PreFeriado = new DateTime(2013, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 11, 15), PreFeriado = new DateTime(2013, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2013, 12, 25), PreFeriado = new DateTime(2013, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2014, 1, 1), PreFeriado = new DateTime(2013, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 4, 21), PreFeriado = new DateTime(2014, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 5, 1), PreFeriado = new DateTime(2014, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 9, 7), PreFeriado = new DateTime(2014, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 10, 12), PreFeriado = new DateTime(2014, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 11, 2), PreFeriado = new DateTime(2014, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 11, 15), PreFeriado = new DateTime(2014, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2014, 12, 25), PreFeriado = new DateTime(2014, 12, 24), Descricao = "Natal" });

            // 2015 block, indexes 120 to 127. After it the list holds 128 entries, more than half
            // of the final 248. The running count after any year's Natal is (Y - 1999) * 8, here
            // 16 * 8.
            result.Add(new FeriadoData() { Data = new DateTime(2015, 1, 1), PreFeriado = new DateTime(2014, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 4, 21), PreFeriado = new DateTime(2015, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 5, 1), PreFeriado = new DateTime(2015, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 9, 7), PreFeriado = new DateTime(2015, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 10, 12), PreFeriado = new DateTime(2015, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 11, 2), PreFeriado = new DateTime(2015, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 11, 15), PreFeriado = new DateTime(2015, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2015, 12, 25), PreFeriado = new DateTime(2015, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2016, 1, 1), PreFeriado = new DateTime(2015, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 4, 21), PreFeriado = new DateTime(2016, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 5, 1), PreFeriado = new DateTime(2016, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 9, 7), PreFeriado = new DateTime(2016, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 10, 12), PreFeriado = new DateTime(2016, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 11, 2), PreFeriado = new DateTime(2016, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 11, 15), PreFeriado = new DateTime(2016, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2016, 12, 25), PreFeriado = new DateTime(2016, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2017, 1, 1), PreFeriado = new DateTime(2016, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 4, 21), PreFeriado = new DateTime(2017, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 5, 1), PreFeriado = new DateTime(2017, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 9, 7), PreFeriado = new DateTime(2017, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 10, 12), PreFeriado = new DateTime(2017, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 11, 2), PreFeriado = new DateTime(2017, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 11, 15), PreFeriado = new DateTime(2017, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2017, 12, 25), PreFeriado = new DateTime(2017, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2018, 1, 1), PreFeriado = new DateTime(2017, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 4, 21), PreFeriado = new DateTime(2018, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 5, 1), PreFeriado = new DateTime(2018, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 9, 7), PreFeriado = new DateTime(2018, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 10, 12), PreFeriado = new DateTime(2018, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 11, 2), PreFeriado = new DateTime(2018, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 11, 15), PreFeriado = new DateTime(2018, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2018, 12, 25), PreFeriado = new DateTime(2018, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2019, 1, 1), PreFeriado = new DateTime(2018, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 4, 21), PreFeriado = new DateTime(2019, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 5, 1), PreFeriado = new DateTime(2019, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 9, 7), PreFeriado = new DateTime(2019, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 10, 12), PreFeriado = new DateTime(2019, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 11, 2), PreFeriado = new DateTime(2019, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 11, 15), PreFeriado = new DateTime(2019, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2019, 12, 25), PreFeriado = new DateTime(2019, 12, 24), Descricao = "Natal" });

            // 2020 block, indexes 160 to 167, since (2020 - 2000) * 8 = 160.
            result.Add(new FeriadoData() { Data = new DateTime(2020, 1, 1), PreFeriado = new DateTime(2019, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 4, 21), PreFeriado = new DateTime(2020, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 5, 1), PreFeriado = new DateTime(2020, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 9, 7), PreFeriado = new DateTime(2020, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 10, 12), PreFeriado = new DateTime(2020, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 11, 2), PreFeriado = new DateTime(2020, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 11, 15), PreFeriado = new DateTime(2020, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2020, 12, 25), PreFeriado = new DateTime(2020, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2021, 1, 1), PreFeriado = new DateTime(2020, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 4, 21), PreFeriado = new DateTime(2021, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 5, 1), PreFeriado = new DateTime(2021, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 9, 7), PreFeriado = new DateTime(2021, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 10, 12), PreFeriado = new DateTime(2021, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 11, 2), PreFeriado = new DateTime(2021, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 11, 15), PreFeriado = new DateTime(2021, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2021, 12, 25), PreFeriado = new DateTime(2021, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2022, 1, 1), PreFeriado = new DateTime(2021, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 4, 21), PreFeriado = new DateTime(2022, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 5, 1), PreFeriado = new DateTime(2022, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 9, 7), PreFeriado = new DateTime(2022, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 10, 12), PreFeriado = new DateTime(2022, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 11, 2), PreFeriado = new DateTime(2022, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 11, 15), PreFeriado = new DateTime(2022, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2022, 12, 25), PreFeriado = new DateTime(2022, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2023, 1, 1), PreFeriado = new DateTime(2022, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 4, 21), PreFeriado = new DateTime(2023, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 5, 1), PreFeriado = new DateTime(2023, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 9, 7), PreFeriado = new DateTime(2023, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 10, 12), PreFeriado = new DateTime(2023, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 11, 2), PreFeriado = new DateTime(2023, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 11, 15), PreFeriado = new DateTime(2023, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2023, 12, 25), PreFeriado = new DateTime(2023, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2024, 1, 1), PreFeriado = new DateTime(2023, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 4, 21), PreFeriado = new DateTime(2024, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 5, 1), PreFeriado = new DateTime(2024, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 9, 7), PreFeriado = new DateTime(2024, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 10, 12), PreFeriado = new DateTime(2024, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 11, 2), PreFeriado = new DateTime(2024, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 11, 15), PreFeriado = new DateTime(2024, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2024, 12, 25), PreFeriado = new DateTime(2024, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2025, 1, 1), PreFeriado = new DateTime(2024, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 4, 21), PreFeriado = new DateTime(2025, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 5, 1), PreFeriado = new DateTime(2025, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 9, 7), PreFeriado = new DateTime(2025, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 10, 12), PreFeriado = new DateTime(2025, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 11, 2), PreFeriado = new DateTime(2025, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 11, 15), PreFeriado = new DateTime(2025, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2025, 12, 25), PreFeriado = new DateTime(2025, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2026, 1, 1), PreFeriado = new DateTime(2025, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 4, 21), PreFeriado = new DateTime(2026, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 5, 1), PreFeriado = new DateTime(2026, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 9, 7), PreFeriado = new DateTime(2026, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 10, 12), PreFeriado = new DateTime(2026, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 11, 2), PreFeriado = new DateTime(2026, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 11, 15), PreFeriado = new DateTime(2026, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2026, 12, 25), PreFeriado = new DateTime(2026, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2027, 1, 1), PreFeriado = new DateTime(2026, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 4, 21), PreFeriado = new DateTime(2027, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 5, 1), PreFeriado = new DateTime(2027, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 9, 7), PreFeriado = new DateTime(2027, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 10, 12), PreFeriado = new DateTime(2027, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 11, 2), PreFeriado = new DateTime(2027, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 11, 15), PreFeriado = new DateTime(2027, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2027, 12, 25), PreFeriado = new DateTime(2027, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2028, 1, 1), PreFeriado = new DateTime(2027, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 4, 21), PreFeriado = new DateTime(2028, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 5, 1), PreFeriado = new DateTime(2028, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 9, 7), PreFeriado = new DateTime(2028, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 10, 12), PreFeriado = new DateTime(2028, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 11, 2), PreFeriado = new DateTime(2028, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 11, 15), PreFeriado = new DateTime(2028, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2028, 12, 25), PreFeriado = new DateTime(2028, 12, 24), Descricao = "Natal" });

            result.Add(new FeriadoData() { Data = new DateTime(2029, 1, 1), PreFeriado = new DateTime(2028, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 4, 21), PreFeriado = new DateTime(2029, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 5, 1), PreFeriado = new DateTime(2029, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 9, 7), PreFeriado = new DateTime(2029, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 10, 12), PreFeriado = new DateTime(2029, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 11, 2), PreFeriado = new DateTime(2029, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 11, 15), PreFeriado = new DateTime(2029, 11, 14), Descricao = "Proclamação da República" });
            result.Add(new FeriadoData() { Data = new DateTime(2029, 12, 25), PreFeriado = new DateTime(2029, 12, 24), Descricao = "Natal" });

            // Last block, indexes 240 to 247. No Ano Novo 2031 follows it, so filtering by
            // PreFeriado.Year == 2030 yields seven entries instead of the eight other years give.
            result.Add(new FeriadoData() { Data = new DateTime(2030, 1, 1), PreFeriado = new DateTime(2029, 12, 31), Descricao = "Ano Novo" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 4, 21), PreFeriado = new DateTime(2030, 4, 20), Descricao = "Tiradentes" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 5, 1), PreFeriado = new DateTime(2030, 4, 30), Descricao = "Dia do Trabalhador" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 9, 7), PreFeriado = new DateTime(2030, 9, 6), Descricao = "Independência do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 10, 12), PreFeriado = new DateTime(2030, 10, 11), Descricao = "Padroeira do Brasil" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 11, 2), PreFeriado = new DateTime(2030, 11, 1), Descricao = "Finados" });
            result.Add(new FeriadoData() { Data = new DateTime(2030, 11, 15), PreFeriado = new DateTime(2030, 11, 14), Descricao = "Proclamação da República" });
            // Final entry, at index 247 = 30 * 8 + 7. Its Data, 25 December 2030, is the latest in
            // the table. Appending a further year as a block of eight in the same order keeps the
            // ascending order and the index formula valid. Adding a holiday inside existing blocks
            // would shift every later index.
            result.Add(new FeriadoData() { Data = new DateTime(2030, 12, 25), PreFeriado = new DateTime(2030, 12, 24), Descricao = "Natal" });

            // Returns the list itself rather than a read-only wrapper, so callers may add, remove
            // or reorder entries. Such changes stay local to this result because the next call
            // rebuilds everything.
            return result;
        }
    }
}
