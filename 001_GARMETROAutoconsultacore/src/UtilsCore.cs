/*
 * Converts a yyyyMMdd string to a DateTime.
 */
using System;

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
            // The text is reordered to dd/MM/yyyy and parsed with the current culture; input
            // shorter than eight characters throws.
            String vNewFecha = vDia + "/" + vMes + "/" + vAgno;
            DateTime vFecha = Convert.ToDateTime(vNewFecha);
            return vFecha;
        }
    }
}
