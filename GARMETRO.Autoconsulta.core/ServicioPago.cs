/*
 * The payment service's side of the kiosk pipe: ServicioPago builds the text of a command, and
 * PipeClient sends it down the named pipe componentPipe and reads the answer, 'code~data~...'.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;

namespace GARMETRO.Autoconsulta.core
{
    public class ServicioPago
    {
        public enum Comandos
        {
            Indefinido,
            InstanciaServicio,
            LogOpe
        }

        /// <summary>
        /// The command's number and then each field, '~'-separated, e.g. "2~1~REG~0".
        /// </summary>
        public string BuildMessage(Comandos comando, List<string> parametros)
        {
            return string.Join("~", new[] { ((int)comando).ToString() }.Concat(parametros));
        }
    }

    public class ResultadoPipe
    {
        public int CodigoError { get; set; }
        public List<string> Data { get; set; }
    }

    public class PipeClient
    {
        /// <summary>
        /// Milliseconds a client waits to connect to the component on componentPipe.
        /// </summary>
        public const int TiempoConexion = 10000;

        public string Message { get; set; }
        public ResultadoPipe Resultado { get; private set; }

        public void SendMessage(ServicioPago.Comandos comando)
        {
            using (var pipe = new NamedPipeClientStream(".", "componentPipe", PipeDirection.InOut))
            {
                pipe.Connect(TiempoConexion);
                byte[] bytes = Encoding.UTF8.GetBytes(Message);
                pipe.Write(bytes, 0, bytes.Length);
                string[] respuesta = new StreamReader(pipe, Encoding.UTF8).ReadToEnd().Split('~');
                Resultado = new ResultadoPipe { CodigoError = int.Parse(respuesta[0]), Data = respuesta.Skip(1).ToList() };
            }
        }
    }
}
