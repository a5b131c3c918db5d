using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>
    /// The files that record what happened: what the component stand-in printed and the movements
    /// it received (in run.sh's .run folder), and the program's daily log.
    /// </summary>
    static class Registro
    {
        static readonly string Run = Environment.GetEnvironmentVariable("GARMETRO_RUN_DIR");
        public static readonly string Impresiones = Path.Combine(Run, "impresiones.log");
        public static readonly string Movimientos = Path.Combine(Run, "movimientos.log");
        public static string Diario => Path.Combine(Run, "..", "GARMETRO.Autoconsulta.Api", "bin", "Debug", "net48", "Log",
            "TP_GarmetroAutoconsultaWeb_" + DateTime.Now.ToString("yyyyMMdd") + ".log");

        /// <summary>Runs the call and returns the text the file gained, once a line matches the
        /// pattern or after ten seconds (movements are sent in the background).</summary>
        public static string Tras(string archivo, Action llamada, string patron)
        {
            long desde = File.Exists(archivo) ? new FileInfo(archivo).Length : 0;
            llamada();
            string nuevo = "";
            for (int i = 0; i < 100 && !Regex.IsMatch(nuevo, patron, RegexOptions.Multiline); i++, Thread.Sleep(100))
            {
                using (var archivoLog = new FileStream(archivo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    archivoLog.Seek(desde, SeekOrigin.Begin);
                    nuevo = new StreamReader(archivoLog, Encoding.UTF8).ReadToEnd();
                }
            }
            return nuevo;
        }
    }
}
