/*
 * Converts a yyyyMMdd string to a DateTime.
 */
using System;
using System.Globalization;

namespace GARMETRO.Autoconsulta.core
{
    public class UtilsCore
    {
        public DateTime ConvertirFecha(String pFecha)
        {
            // yyyymmdd
            String vAgno = pFecha.Substring(0,4);
            String vMes = pFecha.Substring(4,2);
            String vDia = pFecha.Substring(6,2);
            // The text is reordered to dd/MM/yyyy and read day first whatever the current culture;
            // input shorter than eight characters throws.
            String vNewFecha = vDia + "/" + vMes + "/" + vAgno;
            DateTime vFecha = DateTime.ParseExact(vNewFecha, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            return vFecha;
        }
    }
}
