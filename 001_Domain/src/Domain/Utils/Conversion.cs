/*
 * Static helpers that turn values into display text and back. They cover compact K/M number
 * labels, relative-age labels, comma- and semicolon-separated id strings to lists or arrays and
 * the reverse, repeated URL query parameters, and fixed labels and toast levels for transaction
 * and HTTP status codes. The methods share no state and do not call each other. The parsing and
 * joining helpers catch any exception and rethrow a plain Exception holding only the message, so
 * callers lose the original type and stack trace.
 */
using Pelrifen.Domain.Enums;
using System.Net;

namespace Pelrifen.Domain.Utils
{
    public static class Conversion
    {
        #region Kilo Format
        /// <summary>
        /// Picks a scale by threshold, highest first. From 100,000,000 it shows whole millions with
        /// group separators, from 10,000,000 millions with one decimal, from 100,000 whole
        /// thousands, and from 10,000 thousands with one decimal; below that it shows the plain
        /// grouped number. For example, 12,345,678 gives "12.3M" and 250,000 gives "250K".
        /// Separators follow the current culture, and negative values always take the plain branch.
        /// </summary>
        public static string KiloFormat(this decimal num)
        {
            if (num >= 100000000) { return (num / 1000000).ToString("#,0M"); }
            if (num >= 10000000) { return (num / 1000000).ToString("0.#") + "M"; }
            if (num >= 100000) { return (num / 1000).ToString("#,0K"); }
            if (num >= 10000) { return (num / 1000).ToString("0.#") + "K"; }
            return num.ToString("#,0");
        }
        #endregion

        #region Time Format
        /// <summary>
        /// Measures the age of value against DateTime.UtcNow, so value should be in UTC. The first
        /// matching band wins: seconds, minutes, hours, days, then weeks (days/7), months (days/30)
        /// and years (days/365). For example, 200 seconds gives "3m", and 10 days gives "1sem"
        /// because 10/7 rounds to 1. A future value makes the span negative, which lands in the
        /// seconds band.
        /// </summary>
        public static string TimeFormat(DateTime value)
        {
            var ts = DateTime.UtcNow - value;

            if (ts.TotalSeconds < 60)
                return ts.TotalSeconds.ToString("0") + "s";
            else if (ts.TotalMinutes > 1 && ts.TotalMinutes < 60)
                return ts.TotalMinutes.ToString("0") + "m";
            else if (ts.TotalHours > 1 && ts.TotalHours < 24)
                return ts.TotalHours.ToString("0") + "h";
            else if (ts.TotalDays > 1 && ts.TotalDays < 7)
                return ts.TotalDays.ToString("0") + "d";
            else if (ts.TotalDays > 7 && ts.Days < 31)
                return (ts.TotalDays / 7).ToString("0") + "sem";
            else if (ts.TotalDays > 30 && ts.Days < 365)
                return (ts.TotalDays / 30).ToString("0") + "M";
            else
                return (ts.TotalDays / 365).ToString("0") + "A";
        }
        #endregion

        #region List<int> = StringToListInt - Converter String para List<int>
        /// <summary>
        /// Splits on commas, skips empty pieces and any value of zero or less, and parses the rest,
        /// so "3,,0,7" gives [3, 7]. Convert.ToInt32 accepts spaces around digits, but non-integer
        /// text throws. Null or empty input returns an empty list.
        /// </summary>
        public static List<int> StringToListInt(this string valor)
        {
            try
            {
                List<int> Lista = new List<int>();

                if (!string.IsNullOrEmpty(valor))
                {
                    string[] Array = valor.Split(',');

                    foreach (var arr in Array)
                    {
                        if (arr != "" && Convert.ToInt32(arr) > 0)
                        {
                            Lista.Add(Convert.ToInt32(arr));
                        }
                    }
                }

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region List<int> = StringToListIntPv - Converter String para List<int>
        /// <summary>
        /// Semicolon counterpart that keeps every value, zeros and negatives included. An empty
        /// piece, as in "1;;2" or after a trailing semicolon, is not skipped and makes
        /// Convert.ToInt32 throw. Null or empty input returns an empty list.
        /// </summary>
        public static List<int> StringToListIntPv(this string valor)
        {
            try
            {
                List<int> Lista = new List<int>();

                if (!string.IsNullOrEmpty(valor))
                {
                    string[] Array = valor.Split(';');

                    foreach (var arr in Array)
                    {
                        Lista.Add(Convert.ToInt32(arr));
                    }
                }

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region List<string> = StringToListString - Converter String para List<string>
        /// <summary>
        /// Keeps every semicolon-separated piece as is, so "a;;b" yields three items with an empty
        /// one in the middle. Null or empty input gives an empty list.
        /// </summary>
        public static List<string> StringToListString(this string valor)
        {
            try
            {
                List<string> Lista = new List<string>();

                if (!string.IsNullOrEmpty(valor))
                {
                    string[] Array = valor.Split(';');

                    Lista.AddRange(Array);
                }

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = ListStringToString - Converter List<string> para String
        /// <summary>
        /// Reverse of StringToListString. An empty list gives an empty string, and a null list
        /// fails on Count.
        /// </summary>
        public static string ListStringToString(List<string> valor)
        {
            try
            {
                string Lista = string.Empty;

                if (valor.Count > 0)
                {
                    Lista = string.Join(";", valor);
                }

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Array = StringToArrayString - Converter String para Array
        /// <summary>
        /// Returns null, not an empty array, for null or empty input, so callers must check before
        /// indexing.
        /// </summary>
        public static string[]? StringToArrayString(this string valor)
        {
            try
            {
                if (!string.IsNullOrEmpty(valor))
                {
                    return valor.Split(';');
                }

                return default;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region Array = StringToArrayInt - Converter String para Array
        /// <summary>
        /// Null or empty input returns null; any empty or non-numeric piece makes int.Parse throw.
        /// </summary>
        public static int[]? StringToArrayInt(this string valor)
        {
            try
            {
                if (!string.IsNullOrEmpty(valor))
                {
                    return valor.Split(';').Select(int.Parse).ToArray();
                }

                return default;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = ListIntToString - Converter List<int> para String
        /// <summary>
        /// Joins in list order; an empty list gives an empty string. The output reads back through
        /// StringToListInt only for values above zero.
        /// </summary>
        public static string ListIntToString(List<int> valor)
        {
            try
            {
                string Lista = string.Join(",", valor);

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = ListIntToStringPv - Converter List<int> para String PONTO E VIRGULA
        /// <summary>
        /// The joined form that StringToListIntPv and StringToArrayInt read back.
        /// </summary>
        public static string ListIntToStringPv(List<int> valor)
        {
            try
            {
                string Lista = string.Join(";", valor);

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = ListIntToStringFormat - Converter List<int> para String Formatado d2
        /// <summary>
        /// Pads each value to at least two digits and joins with commas: [3, 12] gives "03,12", a
        /// single 7 gives "07", and an empty list gives an empty string. Larger numbers keep all
        /// their digits.
        /// </summary>
        public static string ListIntToStringFormat(List<int> valor)
        {
            try
            {
                string Lista = string.Empty;

                foreach (var val in valor)
                {
                    if (valor.Count > 1)
                    {
                        if (string.IsNullOrEmpty(Lista))
                            Lista += $"{val:d2}";
                        else
                            Lista += $",{val:d2}";
                    }
                    else
                        Lista = val.ToString("d2");
                }

                return Lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = ParameterUrl - Converter List<int> para String e concatena o parametro a cada vírgula sugerindo um novo registro na url
        /// <summary>
        /// Comma-joins the values, then replaces each comma with "&amp;parameter=". For example,
        /// [1, 2, 3] with "id" gives "id=1&amp;id=2&amp;id=3", and an empty list still yields
        /// "id=".
        /// </summary>
        public static string ParameterUrl(List<int> value, string parameter)
        {
            try
            {
                return parameter + "=" + string.Join(",", value).Replace(",", "&" + parameter + "=");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region string = TipoTransacao - Converter int para String
        /// <summary>
        /// Codes 0, 1, 2, 5 and 7 have fixed labels; any other code, such as 3, gets a label that
        /// embeds the number itself.
        /// </summary>
        public static string TipoTransacao(int Id_TipoTransacao)
        {
            switch (Id_TipoTransacao)
            {
                case 0:
                    return "Incluído";
                case 1:
                    return "Alterado";
                case 2:
                    return "Excluído";
                case 5:
                    return "Estornado";
                case 7:
                    return "Incluído/Atualizado";
                default:
                    return $"Executado ID.: ({Id_TipoTransacao})";
            }
        }
        #endregion

        #region string = CodeInTitle - Converter HttpStatusCode para String Título
        /// <summary>
        /// Titles cover eight status codes. Every other code, 201 Created included, gets the
        /// generic default title.
        /// </summary>
        public static string CodeInTitle(this HttpStatusCode httpStatusCode)
        {
            switch (httpStatusCode)
            {
                case HttpStatusCode.OK:
                    return "Sucesso";
                case HttpStatusCode.NoContent:
                    return "Aviso";
                case HttpStatusCode.BadRequest:
                    return "Alerta";
                case HttpStatusCode.Unauthorized:
                    return "Não autorizado";
                case HttpStatusCode.Forbidden:
                    return "Acesso Proibido";
                case HttpStatusCode.NotFound:
                    return "Não encontrado";
                case HttpStatusCode.InternalServerError:
                    return "Erro Interno do Servidor";
                case HttpStatusCode.ServiceUnavailable:
                    return "Serviço não disponível";
                default:
                    return "Informação";
            }
        }
        #endregion

        #region EToastLevel = CodeInToastLevel - Converter HttpStatusCode para EToastLevel
        /// <summary>
        /// OK maps to Success; NoContent and unlisted codes to Info; Unauthorized, Forbidden and
        /// NotFound to Warning; and BadRequest, 500 and 503 to Error. It lists the same codes as
        /// CodeInTitle, so a toast's title and level come from one code.
        /// </summary>
        public static EToastLevel CodeInToastLevel(this HttpStatusCode httpStatusCode)
        {
            switch (httpStatusCode)
            {
                case HttpStatusCode.OK:
                    return EToastLevel.Success;
                case HttpStatusCode.NoContent:
                    return EToastLevel.Info;
                case HttpStatusCode.BadRequest:
                    return EToastLevel.Error;
                case HttpStatusCode.Unauthorized:
                    return EToastLevel.Warning;
                case HttpStatusCode.Forbidden:
                    return EToastLevel.Warning;
                case HttpStatusCode.NotFound:
                    return EToastLevel.Warning;
                case HttpStatusCode.InternalServerError:
                    return EToastLevel.Error;
                case HttpStatusCode.ServiceUnavailable:
                    return EToastLevel.Error;
                default:
                    return EToastLevel.Info;
            }
        }
        #endregion
    }
}
