/*
 * Appends one line per event to a per-day log file under the application's Log folder, and every
 * other class uses it to trace requests, responses and errors. Each line holds the time with
 * milliseconds, the first letter of the event name, the transaction code and the message. A shared
 * lock makes concurrent callers write one whole line at a time.
 */
using System;
using System.IO;
using System.Text;

namespace GARMETRO.Autoconsulta.core
{
    /// <summary>
    /// Clase que se encarga de registrar los eventos que ocurren en la aplicación
    /// </summary>
    internal class Log
    {
        /// <summary>
        /// Rescribir el metodo write para no mandar desde el web service la actualizacion del archivo Log y escribirlo por Archivo
        /// </summary>
        /// <param name="origen"></param>
        /// <param name="mensaje"></param>
        /// <param name="evento"></param>
        /// <param name="transaccion"></param>
        public static void Write(string origen, string mensaje, Evento evento, ServicioPago.Comandos transaccion = ServicioPago.Comandos.Indefinido)
        {
            // The file name carries the current day as yyyyMMdd, so each day gets its own file.
            string rutaArchivo = AppDomain.CurrentDomain.BaseDirectory + "/Log/TP_GarmetroAutoconsultaWeb_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            lock (Locker)
            {
                // Crear el directorio del log si no existe
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/Log");

                using (var archivoLog = new StreamWriter(rutaArchivo, true))
                {
                    var log = new StringBuilder();
                    // A start event is preceded by an empty line, which separates runs inside the
                    // same file.
                    if (evento == Evento.Inicio) log.AppendLine();

                    if (!string.IsNullOrEmpty(origen))
                        origen = origen.Substring(0, Math.Min(10, origen.Length)).PadRight(10, ' ');

                    // Escribir la linea
                    log.Append(DateTime.Now.ToString("HH:mm:ss.fff")).Append(",");
                    // Only the first letter of the event name is kept, e.g. Error becomes E.
                    log.Append(evento.ToString().ToUpper().Substring(0, 1)).Append(",");
                    // The transaction code is zero-padded to three digits, e.g. 7 becomes 007;
                    // Indefinido is used when the caller gives no transaction.
                    log.Append(((int)transaccion).ToString().PadLeft(3, '0')).Append(";");
                    log.Append(mensaje);
                    archivoLog.WriteLine(log);
                    archivoLog.Flush();
                    archivoLog.Close();
                    log = null;
                }
            }
        }

        #region Declaraciones
        /// <summary>
        /// Static, so every call in the process shares this one lock.
        /// </summary>
        static readonly object Locker = new object();
        #endregion
    }
}
