/*
 * Checks a Brazilian CNPJ by its two mod-11 check digits after removing dots, dashes and slashes.
 * Any result not 14 characters long fails.
 */
namespace Pelrifen.Domain.Validations
{
    public static class CNPJValidation
    {
        public static bool IsCnpj(string cnpj)
        {
            int[] v1 = { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] v2 = { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            cnpj = cnpj.Trim();
            cnpj = cnpj.Replace(".", "").Replace("-", "").Replace("/", "");

            if (cnpj.Length != 14)
            { return false; }

            if (cnpj == "00000000000000")
            { return false; }

            int i, s, dg;
            string tempCnpj;

            // A non-digit among the first twelve characters makes int.Parse throw rather than
            // return false.
            tempCnpj = cnpj.Substring(0, 12);
            s = 0;
            for (i = 0; i < 12; i++)
            { s += int.Parse(tempCnpj[i].ToString()) * v1[i]; }
            // A remainder under 2 gives digit 0, otherwise 11 minus it. A weighted sum of 100
            // leaves 1, giving 0; a sum of 105 leaves 6, giving 5.
            dg = s % 11;
            if (dg < 2)
            { dg = 0; }
            else
            { dg = 11 - dg; }

            string cnpjFinal = dg.ToString();
            tempCnpj += cnpjFinal;
            s = 0;
            for (i = 0; i < 13; i++)
            { s += int.Parse(tempCnpj[i].ToString()) * v2[i]; }
            dg = s % 11;
            if (dg < 2)
            { dg = 0; }
            else
            { dg = 11 - dg; }

            cnpjFinal += dg.ToString();


            // Compares the last two characters with both computed digits.
            return cnpj.EndsWith(cnpjFinal);
        }
    }
}
