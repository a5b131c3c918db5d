/*
 * Describes one kiosk operation, a query or a printout, with its type, subtype, customer, amount,
 * folio and success flag, and reports it to the payment service. InsertarRegistro turns the fields
 * into an ordered parameter list and builds a LogOpe message through ServicioPago. It sends the
 * message through a PipeClient and writes the request, and then the reply or the error, to the
 * daily log. Any failure, including a type value with no label, is caught and only logged, so
 * callers never see an exception; InsertarRegistroAsync runs the same work on a background task.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace GARMETRO.Autoconsulta.core
{
    public class Movimiento
    {
        #region METODOS Y PROPIEDADES
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public TipoMovimiento Tipo { get; set; }
        public SubTipoMovimiento SubTipo { get; set; }
        public string RutCliente { get; set; }
        public int Monto { get; set; }
        public int Folio { get; set; }
        public string Detalle { get; set; }
        public bool OperacionExitosa { get; set; }

        /// <summary>
        /// Maps each type to the label sent in the message; a Tipo absent from this map makes
        /// InsertarRegistro throw KeyNotFoundException, which it catches and logs.
        /// </summary>
        private Dictionary<TipoMovimiento, string> TiposToString = new Dictionary<TipoMovimiento, string>()
        {
            {TipoMovimiento.Boleta, "Boleta"},
            {TipoMovimiento.Cupon, "Cupón"},
            {TipoMovimiento.Certificado, "Certificado"},
            {TipoMovimiento.TransitosFacturados, "Transitos Facturados"},
            {TipoMovimiento.TransitosNoFacturados, "Transitos No Facturados"},
            {TipoMovimiento.Saldo, "Saldo"},
            {TipoMovimiento.Consulta, "Consulta"},
            {TipoMovimiento.Ingreso, "Ingreso"},
            {TipoMovimiento.Impresion, "Impresión"}
        };

        private Dictionary<SubTipoMovimiento, string> SubTiposToString = new Dictionary<SubTipoMovimiento, string>()
        {
            {SubTipoMovimiento.ImpresionBoleta, "Impresión Boleta"},
            {SubTipoMovimiento.ImpresionCupon, "Impresión Cupón"},
            {SubTipoMovimiento.ImpresionCertificado, "Impresión Certificado"},
            {SubTipoMovimiento.ImpresionTransitosFacturados, "Impresión Transitos Facturados"},
            {SubTipoMovimiento.ImpresionTransitosNoFacturados, "Impresión Transitos No Facturados"},
            {SubTipoMovimiento.ConsultaCertificado, "Consulta Certificado"},
            {SubTipoMovimiento.ConsultaTransitosFacturados, "Consulta Transitos Facturados"},
            {SubTipoMovimiento.ConsultaTransitosNoFacturados, "Consulta Transitos No Facturados"},
            {SubTipoMovimiento.ConsultaBoletas, "Consulta Boletas"},
            {SubTipoMovimiento.ConsultaSaldo, "Consulta Saldo"},
            {SubTipoMovimiento.Ingreso_RUT, "Ingreso RUT"}
        };

        public Movimiento() { }
        /// <summary>
        /// Both start and end are set from fechaMovimiento, so the reported period is a single
        /// instant; Monto and Folio stay 0 unless assigned afterwards.
        /// </summary>
        public Movimiento(DateTime fechaMovimiento, TipoMovimiento tipoMovimiento, SubTipoMovimiento subTipoMovimiento, string descripcion, string rutCliente, bool registroExitoso)
        {
            FechaInicio = fechaMovimiento;
            FechaFin = fechaMovimiento;
            Tipo = tipoMovimiento;
            SubTipo = subTipoMovimiento;
            Detalle = descripcion;
            RutCliente = rutCliente;
            OperacionExitosa = registroExitoso;
        }
        public Movimiento(DateTime fechaFin, TipoMovimiento tipoMovimiento, SubTipoMovimiento subTipoMovimiento, string detalle, string rutCliente, bool operacionExitosa, int folio)
        {
            FechaInicio = fechaFin;
            FechaFin = fechaFin;
            Tipo = tipoMovimiento;
            SubTipo = subTipoMovimiento;
            Detalle = detalle;
            RutCliente = rutCliente;
            OperacionExitosa = operacionExitosa;
            Folio = folio;
        }

        public void InsertarRegistro()
        {
            try
            {
                PipeClient pipe = new PipeClient();
                ServicioPago msg = new ServicioPago();
                List<string> parametros = new List<string>();
                // The order of these Add calls is the field order handed to BuildMessage, so
                // inserting or moving a value shifts every later field; the list always has 25
                // entries, and the last thirteen are fixed.
                parametros.Add("1");
                parametros.Add("REG");
                parametros.Add("0");
                // Invariant culture with a 24-hour pattern keeps the timestamp text the same
                // whatever the machine's regional settings are.
                parametros.Add(FechaInicio.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                parametros.Add(FechaFin.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                parametros.Add(TiposToString[Tipo]);
                parametros.Add(Detalle);
                parametros.Add(Monto.ToString());
                parametros.Add(OperacionExitosa ? "V" : "E");
                parametros.Add(SubTiposToString[SubTipo]);
                // A null RutCliente throws here; the catch logs it and nothing is sent.
                parametros.Add(RutCliente.ToString());
                parametros.Add(Folio.ToString());
                parametros.Add("0");
                parametros.Add("");
                parametros.Add("");
                parametros.Add("");
                parametros.Add("");
                parametros.Add("");
                parametros.Add("0");
                parametros.Add("0");
                parametros.Add("");
                parametros.Add("");
                parametros.Add("0");
                parametros.Add("");
                parametros.Add("");

                pipe.Message = msg.BuildMessage(ServicioPago.Comandos.LogOpe, parametros);
                Log.Write("Usabilidad", pipe.Message, Evento.Query, ServicioPago.Comandos.LogOpe);
                pipe.SendMessage(ServicioPago.Comandos.LogOpe);
                // A zero error code is treated as success and the reply data is logged as a
                // response; any other code logs the first data item as an error.
                if (pipe.Resultado.CodigoError == 0)
                {
                    var strLog = String.Join("|", pipe.Resultado.Data[0]);
                    Log.Write("Usabilidad", strLog, Evento.Response, ServicioPago.Comandos.LogOpe);
                }
                else
                {
                    Log.Write("Usabilidad", pipe.Resultado.Data[0], Evento.Error, ServicioPago.Comandos.LogOpe);
                }
            }
            catch (Exception e)
            {
                Log.Write("Usabilidad", e.ToString(), Evento.Error, ServicioPago.Comandos.LogOpe);
            }
        }

        public void InsertarRegistroAsync()
        {
            // The task is neither returned nor awaited, so callers cannot tell when or whether the
            // record was sent; errors are already handled inside InsertarRegistro.
            Task.Factory.StartNew(() => InsertarRegistro());
        }
        #endregion

    }

}
