/*
 * STAND-IN for the kiosk's device component (thermal printer, ID-card reader, fingerprint reader)
 * and for the payment service's operation log, which share the named pipe componentPipe. It reads
 * one request per connection, answers and closes. Prints (101 pdf, 102 coupon, 107 tables) are
 * appended to impresiones.log and answered "OK~"; 104 answers the RUT of the card it was given;
 * 105 and 106 answer "OK~"; a LogOpe movement is appended to movimientos.log and answered with
 * code 0. Nothing is printed or read from a device.
 * Usage: mono ComponenteKiosco.exe <output folder> <RUT of the ID card>
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using GARMETRO.Autoconsulta.core;

namespace ComponenteKiosco
{
    public static class Program
    {
        static string carpeta;
        static string rutCedula;
        static readonly object Locker = new object();

        public static void Main(string[] args)
        {
            carpeta = args[0];
            rutCedula = args[1];
            Directory.CreateDirectory(carpeta);
            File.WriteAllText(Path.Combine(carpeta, "impresiones.log"), "");
            File.WriteAllText(Path.Combine(carpeta, "movimientos.log"), "");
            while (true)
            {
                var pipe = new NamedPipeServerStream("componentPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.WaitForConnection();
                Task.Run(() => Atender(pipe));
            }
        }

        static void Atender(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                try
                {
                    var buffer = new byte[1 << 20];
                    string pedido = Encoding.UTF8.GetString(buffer, 0, pipe.Read(buffer, 0, buffer.Length));
                    byte[] respuesta = Encoding.UTF8.GetBytes(Responder(pedido));
                    pipe.Write(respuesta, 0, respuesta.Length);
                    pipe.Flush();
                }
                catch (IOException e)
                {
                    // A client that hangs up without reading the answer (printCupon) ends here.
                    Console.WriteLine("Cliente desconectado: " + e.Message);
                }
            }
        }

        static string Responder(string pedido)
        {
            switch (pedido.Split('~')[0])
            {
                case "101":
                case "102":
                case "107":
                    Anotar("impresiones.log", pedido);
                    return "OK~";
                case "104":
                    return "OK~" + rutCedula;
                case "105":
                case "106":
                    return "OK~";
            }
            if (pedido.StartsWith((int)ServicioPago.Comandos.LogOpe + "~"))
            {
                Anotar("movimientos.log", pedido);
                return "0~Movimiento registrado";
            }
            return "99~Comando desconocido";
        }

        static void Anotar(string archivo, string linea)
        {
            lock (Locker)
                File.AppendAllText(Path.Combine(carpeta, archivo), linea + Environment.NewLine);
        }
    }
}
