using System.Text.RegularExpressions;

namespace GARMETRO.Autoconsulta.api.utils
{
    public class Utils
    {
        /// <summary>
        /// Writes a RUT as typed or read ("12.345.678-k", "12345678k") as "12345678-K": dots,
        /// dashes and spaces dropped, upper case, a dash before the check digit. Empty stays empty.
        /// </summary>
        public string FormatRut(string pRut)
        {
            string rut = Regex.Replace(pRut ?? "", @"[.\-\s]", "").ToUpper();
            return rut.Length == 0 ? rut : rut.Substring(0, rut.Length - 1) + "-" + rut.Substring(rut.Length - 1);
        }
    }
}
