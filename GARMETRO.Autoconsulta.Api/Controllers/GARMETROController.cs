/*
 * Exposes a Web API that looks up client, balance, invoice, certificate and transit data through
 * GetGARMETRO and the DAO classes, and drives a local named pipe called "componentPipe" for
 * printing and ID-card reads. The data endpoints format the RUT with Utils.FormatRut, fetch from
 * the core or DAO layer, turn empty results into 404 where they check for it, and record a
 * Movimiento audit entry. The print endpoints build a ';'-separated list of ','-separated fields,
 * drop the leading ';', prefix a '~'-separated header, send it as ASCII over the pipe and usually
 * read the reply to the end of the stream. Several print actions call query actions of this same
 * controller, so those queries' 404 handling and movement logging also apply to them.
 */
using GARMETRO.Autoconsulta.api.utils;
using GARMETRO.Autoconsulta.core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace GARMETRO.Autoconsulta.Api.Controllers
{
    /// <summary>
    /// Actions marked with [Route] are attribute-routed under this prefix. The actions that carry
    /// only [ActionName] have no [Route], so the prefix does not apply to them and they are
    /// reachable only through conventional routing.
    /// </summary>
    [RoutePrefix("api/garmetro")]
    public class GARMETROController : ApiController
    {
        /// <summary>
        /// These dependencies are created inside each action. Web API builds a new controller for
        /// each request, so these fields only hold objects for the current request.
        /// </summary>
        IGetGARMETRO coreGarmetro;
        ISaldoDao iSaldo;
        IGeneralDao iGral;
        /// <summary>
        /// Each logging action overwrites this field. Actions that call other actions, such as
        /// PrintBoleta calling GetBoleta, replace it partway through the same request.
        /// </summary>
        Movimiento movimiento;

        [HttpGet]
        [ActionName("mensaje")]
        public async Task<IHttpActionResult> GetMensaje(string pTypo, string pCat, int pModulo)
        {
            // This initial instance is always replaced by the DAO result, so a null from
            // GetMensaje reaches the response as null.
            MensajeDto mensajeDto = new MensajeDto();

            iGral = new GeneralDao();
            try
            {
                mensajeDto = iGral.GetMensaje(pTypo, pCat, pModulo);

                //Se uso un proceso asíncrono para obtener respuesta del servido
                if (mensajeDto != null)
                    await Task.Delay(50);

                return Ok(mensajeDto);
            }
            catch (HttpResponseException)
            {
                // Replaces the caught exception's response with a bare 404 and drops whatever
                // status it carried.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

        }

        [HttpGet]
        [ActionName("cliente")]
        public async Task<IHttpActionResult> GetClient(string pRut)
        {
            ClienteDto clienteDto = new ClienteDto();
            coreGarmetro = new GetGARMETRO();
            try
            {
                // FormatRut is applied before every lookup keyed by RUT, while the movement logs
                // further down receive the raw pRut as it arrived.
                string rut = new Utils().FormatRut(pRut);
                clienteDto = coreGarmetro.GetInformacionCliente(rut);

                //Se uso un proceso asíncrono para obtener respuesta del servido
                if (clienteDto != null)
                    await Task.Delay(50);

                return Ok(clienteDto);
            }
            catch (TimeoutException)
            {
                throw new HttpResponseException(HttpStatusCode.GatewayTimeout);
            }
            catch (HttpResponseException)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

        }

        [HttpGet]
        [Route("saldo")]
        public List<SaldoDto> GetSaldo(string pRut)
        {
            Utils utilitario = new Utils();
            List<SaldoDto> saldoDtos = new List<SaldoDto>();
            iSaldo = new SaldoDao();


            try
            {
                string rut = utilitario.FormatRut(pRut);
                saldoDtos = iSaldo.GetSaldo(rut);

                // This 404 is thrown inside the try. The first catch rethrows
                // HttpResponseException unchanged; without that catch, the generic Exception
                // clause would turn this 404 into a 500.
                if (saldoDtos == null || saldoDtos.Count == 0)
                {
                    throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound, "No se encuentran registros"));
                }

                //Registrar movimiento//
                movimiento = new Movimiento(
                        fechaMovimiento: DateTime.Now,
                        tipoMovimiento: TipoMovimiento.Consulta,
                        subTipoMovimiento: SubTipoMovimiento.ConsultaSaldo,
                        descripcion: "Consulta Saldo",
                        rutCliente: pRut,
                        registroExitoso: true
                    );
                // Called without await, so the response does not wait for the audit insert to
                // finish.
                movimiento.InsertarRegistroAsync();

                // Sorts by _nroCliente, then by _saldoPendiente. For example, (nro 2, saldo 10),
                // (nro 1, saldo 50) and (nro 1, saldo 20) come back as (1,20), (1,50), (2,10).
                return saldoDtos.OrderBy(x => x._nroCliente).ThenBy(a => a._saldoPendiente).ToList();

            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including one from FormatRut, becomes a 500 whose body is the
                // exception's stack trace.
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.StackTrace.ToString()));
            }

        }

        [HttpGet]
        [Route("boleta")]
        public List<BoletaDto> GetBoleta(string pRut)
        {
            Utils utilitario = new Utils();
            List<BoletaDto> boletaDtos = new List<BoletaDto>();
            coreGarmetro = new GetGARMETRO();


            try
            {
                string rut = utilitario.FormatRut(pRut);

                boletaDtos = coreGarmetro.GetBoletas(rut);


                if (boletaDtos == null || boletaDtos.Count == 0)
                {
                    throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound, "No se encuentran registros"));
                }

                //Registrar movimiento//
                movimiento = new Movimiento(
                        fechaMovimiento: DateTime.Now,
                        tipoMovimiento: TipoMovimiento.Ingreso,
                        subTipoMovimiento: SubTipoMovimiento.ConsultaBoletas,
                        descripcion: "Consulta Boletas",
                        rutCliente: pRut,
                        registroExitoso: true
                    );
                movimiento.InsertarRegistroAsync();


                // Sorts by _numeroCliente, then by _tipoCuenta, so all invoices of one client
                // number stay together.
                return boletaDtos.OrderBy(x => x._numeroCliente).ThenBy(a => a._tipoCuenta).ToList();



            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.StackTrace.ToString()));
            }

        }

        [HttpGet]
        [Route("nofacturado")]
        public List<DETALLE_TRANSITO> GetTransitoNOFacturado(string pPatente)
        {
            List<DETALLE_TRANSITO> transitosNoFacturados = new List<DETALLE_TRANSITO>();
            coreGarmetro = new GetGARMETRO();


            try
            {

                transitosNoFacturados = coreGarmetro.GetTransitosNoFacturados(pPatente);

                if (transitosNoFacturados == null)
                {
                    return transitosNoFacturados;
                }


                //Registrar movimiento//
                movimiento = new Movimiento(
                        fechaMovimiento: DateTime.Now,
                        tipoMovimiento: TipoMovimiento.TransitosNoFacturados,
                        subTipoMovimiento: SubTipoMovimiento.ConsultaTransitosNoFacturados,
                        descripcion: "Consulta Transitos No Facturados",
                        rutCliente: pPatente,
                        registroExitoso: true
                    );
                // The plate is stored in the movement's rutCliente field.
                movimiento.InsertarRegistroAsync();

                return transitosNoFacturados;

            }
            catch (Exception ex)
            {
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.StackTrace.ToString()));
            }

        }


        [HttpGet]
        [Route("facturado")]
        public List<TransitosFacturadosDto> GetTransitoFacturado(string pPatente)
        {
            List<TransitosFacturadosDto> transitosFacturados = new List<TransitosFacturadosDto>();
            coreGarmetro = new GetGARMETRO();


            try
            {

                transitosFacturados = coreGarmetro.GetTransitosFacturados(pPatente);

                if (transitosFacturados == null)
                {
                    return transitosFacturados;
                }

                //Ordena de forma descendente por fecha de vencimiento y limita a 3 por ser el maximo a mostrar
                List<TransitosFacturadosDto> trans = new List<TransitosFacturadosDto>();
                // DateTime.Parse uses the server's current culture, so every _fechaVencimiento
                // must parse in that culture, or the whole call becomes a 500. For example, due
                // dates in March, May, February and April of one year come back as May, April,
                // March.
                trans = transitosFacturados.OrderByDescending(x => DateTime.Parse(x._fechaVencimiento)).Take(3).ToList();

                //Registrar movimiento//
                movimiento = new Movimiento(
                        fechaMovimiento: DateTime.Now,
                        tipoMovimiento: TipoMovimiento.TransitosFacturados,
                        subTipoMovimiento: SubTipoMovimiento.ConsultaTransitosFacturados,
                        descripcion: "Consulta Transitos Facturados",
                        rutCliente: pPatente,
                        registroExitoso: true
                    );
                // The movement is logged after trimming to three and before the trimmed list is
                // returned.
                movimiento.InsertarRegistroAsync();

                return trans;

            }
            catch (Exception ex)
            {
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.StackTrace.ToString()));
            }

        }

        [HttpPost]
        [Route("cliente/add")]
        public HttpResponseMessage AddClient([FromBody] ClienteDto client)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                if (ModelState.IsValid)
                {
                    coreGarmetro = new GetGARMETRO();
                    response = Request.CreateResponse(System.Net.HttpStatusCode.Created, client);
                    return response;
                }
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, ModelState);
            }
            catch (Exception)
            {
                // Any exception is also reported as 400, carrying the current ModelState.
                return Request.CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, ModelState);
            }

        }

        [HttpGet]
        [Route("updateCliente")]
        public IHttpActionResult PutUpdateCliente(string pRut)
        {
            ClienteDto client = new ClienteDto();
            string respuesta = string.Empty;

            coreGarmetro = new GetGARMETRO();
            iGral = new GeneralDao();

            try
            {
                string rut = new Utils().FormatRut(pRut);

                client = coreGarmetro.GetInformacionCliente(rut);

                if (client != null)
                {
                    respuesta = iGral.UpdateCreateInformacionCliente(client);
                }

            }
            catch (Exception ex)
            {
                // Failures from either the lookup or the update become a 500 whose body is the
                // stack trace.
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.StackTrace.ToString()));
            }

            return Ok(respuesta);
        }

        [HttpGet]
        [Route("printCupon")]
        public string PrintCuponPago(string datosCupon)
        {

            // Drops the first character of datosCupon, so ";A,B" becomes "A,B". A null or empty
            // datosCupon throws before the pipe is opened, and this action has no try/catch.
            var noMensaje = datosCupon.Substring(1, datosCupon.Length - 1);

            // "." is the local machine. The Impersonation level lets the pipe server act under the
            // caller's Windows identity on this machine.
            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
            {
                // Encoding.ASCII replaces any non-ASCII character, such as 'ñ' or an accented
                // vowel, with '?', so the server receives 7-bit text only.
                byte[] messageBytes = Encoding.ASCII.GetBytes("102~NII ExD NP-K305~" + noMensaje);
                // Connect throws TimeoutException if the server does not accept within
                // PipeClient.TiempoConexion milliseconds, and then nothing is written or logged.
                pipeClient.Connect(PipeClient.TiempoConexion);

                pipeClient.Write(messageBytes, 0, messageBytes.Length);

                //Registrar movimiento//
                movimiento = new Movimiento(
                        fechaMovimiento: DateTime.Now,
                        tipoMovimiento: TipoMovimiento.Cupon,
                        subTipoMovimiento: SubTipoMovimiento.ImpresionCupon,
                        descripcion: "Impresíón cupón",
                        rutCliente: "1-9",
                        registroExitoso: true
                    );
                // The movement uses a fixed rutCliente instead of a caller's RUT.
                movimiento.InsertarRegistroAsync();
            }

            return "";

        }

        [HttpGet]
        [Route("certificado")]
        public async Task<IHttpActionResult> ObtenerCertificado(string pRut, string pPatente)
        {

            coreGarmetro = new GetGARMETRO();


            Utils utilitario = new Utils();

            List<CertificadosDto> certificadosDtoLocales = new List<CertificadosDto>();
            try
            {


                string rut = utilitario.FormatRut(pRut);

                certificadosDtoLocales = coreGarmetro.GetCertificados(rut, pPatente);

                if (certificadosDtoLocales != null && certificadosDtoLocales.Count > 0)
                {
                    //Se uso un proceso asíncrono para obtener respuesta del servido
                    await Task.Delay(50);

                    ////Registrar movimiento//
                    movimiento = new Movimiento(
                            fechaMovimiento: DateTime.Now,
                            tipoMovimiento: TipoMovimiento.Impresion,
                            subTipoMovimiento: SubTipoMovimiento.ConsultaCertificado,
                            descripcion: "Consulta Certificado",
                            rutCliente: pRut,
                            registroExitoso: true
                        );
                    movimiento.InsertarRegistroAsync();


                    return Ok(certificadosDtoLocales);
                }
                return Ok("NO");



            }

            catch (HttpResponseException)
            {
                // Only HttpResponseException is mapped to 404; other exceptions escape to Web API.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

        }


        [HttpGet]
        [Route("printCertificado")]
        public async Task<IHttpActionResult> ImprimirCertificado(string pRut, string pPatente)
        {
            string resp = string.Empty;
            var arregloCertificado = string.Empty;
            coreGarmetro = new GetGARMETRO();
            var utilitario = new Utils();
            List<CertificadosDto> listCertificado = new List<CertificadosDto>();
            try
            {


                var rut = utilitario.FormatRut(pRut);

                listCertificado = coreGarmetro.GetCertificados(rut, pPatente);

                if (listCertificado != null && listCertificado.Count > 0)
                {

                    //Se uso un proceso asíncrono para obtener respuesta del servido
                    await Task.Delay(50);

                    for (int i = 0; i <= listCertificado.Count - 1; i++)
                    {
                        // Each certificate appends ";patente,folio,fechaTransito,fechaPago", so
                        // two certificates give ";P1,F1,T1,D1;P2,F2,T2,D2".
                        arregloCertificado += ";" + listCertificado[i]._patente.ToString() + "," + listCertificado[i]._folio.ToString() + "," + listCertificado[i]._fechaTransito.ToString() + "," + listCertificado[i]._fechaPago.ToString();
                    }

                    if (arregloCertificado != "" || arregloCertificado != null)
                    {
                        using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                         PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                        {
                            // Removes the leading ';' to give "P1,F1,T1,D1;P2,F2,T2,D2". The
                            // non-empty list guarantees there is at least one character to skip.
                            string arr = arregloCertificado.Substring(1, arregloCertificado.Length - 1);

                            byte[] message = Encoding.ASCII.GetBytes("107~1~" + arr);

                            //Se uso un proceso asíncrono para obtener respuesta del servido
                            await Task.Delay(50);

                            Console.WriteLine("Connecting to server...\n");
                            pipeClient.Connect(PipeClient.TiempoConexion);

                            pipeClient.Write(message, 0, message.Length);
                            StreamReader sr = new StreamReader(pipeClient);
                            // ReadToEnd returns only when the server closes its end of the pipe.
                            // The server must therefore close after replying, or this request
                            // stays blocked.
                            resp = sr.ReadToEnd();


                            Console.Write(pipeClient);
                            pipeClient.Close();

                            //Registrar movimiento//
                            movimiento = new Movimiento(
                                fechaMovimiento: DateTime.Now,
                                tipoMovimiento: TipoMovimiento.Impresion,
                                subTipoMovimiento: SubTipoMovimiento.ImpresionCertificado,
                                descripcion: "Impresión Certificado",
                                rutCliente: pRut,
                                registroExitoso: true
                            );
                            // Logged only after the reply has been read, so a failed connect or
                            // read skips the movement.
                            movimiento.InsertarRegistroAsync();
                        }

                    }

                }
            }


            catch (Exception)
            {
                return Content(HttpStatusCode.InternalServerError, "Error Servidor");
            }
            return Ok(resp);

        }


        [HttpGet]
        [Route("printTransitosFacturados")]

        public async Task<IHttpActionResult> ImprimirTransitosFacturados(string pPatente, string pTransitos)
        {
            string resp = string.Empty;
            string rest = string.Empty;
            // pTransitos is a discarded leading character followed by ';'-separated invoice
            // numbers, so ";1001;1002" gives rows "1001" and "1002". An empty pTransitos throws
            // here.
            var noMensaje = pTransitos.Substring(1, pTransitos.Length - 1);
            string[] rows = noMensaje.Split(';');
            //Consulta Transacciones
            ITransitoDao transito = new TransitoDao();
            // Loaded straight from TransitoDao by plate, without the three-item trim of
            // GetTransitoFacturado, so every invoiced entry is searched.
            List<TransitosFacturadosDto> listTraFac = transito.GetDetalleTransitoFacturados(pPatente);


            // If the DAO returns nothing, every requested row counts as failed. For example, rows
            // 1001 and 1002 give rest ", 1001, 1002".
            if (listTraFac != null && listTraFac.Any())
            {
                foreach (string row in rows)
                {
                    var numeroboleta = row;

                    var strTransito = string.Empty;
                    var strArrTransito = string.Empty;

                    for (int i = 0; i < listTraFac.Count(); i++)
                    {
                        if (listTraFac[i]._numeroBoleta == numeroboleta)
                        {
                            // A new pipe connection is opened for each matching entry, because
                            // ReadToEnd consumes the stream until the server closes it.
                            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                                PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                            {
                                if (listTraFac[i].detalleTransito != null && listTraFac[i].detalleTransito.Count > 0)
                                {
                                    List<DetalleTransitoDto> det = listTraFac[i].detalleTransito;

                                    for (int j = 0; j < det.Count; j++)
                                    {
                                        // Each detail line is
                                        // "patente,fecha,hora,portico,concesionaria,numeroBoleta",
                                        // and each is prefixed with ';'. The first ';' is stripped
                                        // just below.
                                        strArrTransito += ";" + det[j].patenteTransito + "," + det[j].fechaTransito.ToString() + "," + det[j].horaTransito.ToString() + "," + det[j].porticoTransito + "," + det[j].concesionariaTransito + "," + numeroboleta;
                                    }
                                    var arrayDetalle = strArrTransito.Substring(1, strArrTransito.Length - 1);

                                    byte[] arregloDetalle = Encoding.ASCII.GetBytes("107~2~" + arrayDetalle);

                                    //Se uso un proceso asíncrono para obtener respuesta del servido
                                    await Task.Delay(50);

                                    Console.WriteLine("Connecting to server...\n");
                                    pipeClient.Connect(PipeClient.TiempoConexion);

                                    pipeClient.Write(arregloDetalle, 0, arregloDetalle.Length);
                                    StreamReader srDetalle = new StreamReader(pipeClient);
                                    resp = srDetalle.ReadToEnd();
                                    // Only the first '~'-separated field is checked; any value
                                    // other than "OK" marks this row as failed.
                                    string[] result = resp.Split(new char[] { '~' });
                                    if (result[0] != "OK")
                                        rest = rest + ", " + row;

                                    Console.Write(pipeClient);
                                    pipeClient.Close();
                                }
                                else
                                {
                                    // A matching entry with no detail lines also marks its row as
                                    // failed.
                                    rest = rest + ", " + row;
                                }
                            }
                        }
                    }
                    // A requested number that matches no entry is added to rest here. A row with
                    // several matching entries can be added more than once by the loop above.
                    if (!listTraFac.Any(t => t._numeroBoleta == numeroboleta))
                        rest = rest + ", " + row;
                }


            }
            else
                rest = ", " + string.Join(", ", rows);




            //Registrar movimiento//
            movimiento = new Movimiento(
                    fechaMovimiento: DateTime.Now,
                    tipoMovimiento: TipoMovimiento.TransitosFacturados,
                    subTipoMovimiento: SubTipoMovimiento.ImpresionBoleta,
                    descripcion: "Impresión Transitos Facturados",
                    rutCliente: pPatente,
                    registroExitoso: true
                );
            // The movement is logged with registroExitoso true no matter how many rows failed.
            movimiento.InsertarRegistroAsync();

            if (rest == "")
            {
                rest = "OK";
                return Ok(rest);
            }
            else
            {
                // Substring(1) drops the leading ',' but keeps the space, so ", 1001, 1002"
                // becomes "NOK~ 1001, 1002".
                return Ok("NOK~" + rest.Substring(1, rest.Length - 1));
            }

        }

        [HttpGet]
        [Route("printTransitosNoFacturados")]
        public async Task<IHttpActionResult> ImprimirTransitosNoFacturados(string pPatente)
        {
            string resp = string.Empty;
            List<DETALLE_TRANSITO> transitosNoFacturados = this.GetTransitoNOFacturado(pPatente);

            if (transitosNoFacturados != null && transitosNoFacturados.Any())
            {
                using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                        PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                {
                    string arregloDatos = "";

                    for (int i = 0; i <= transitosNoFacturados.Count - 1; i++)
                    {
                        // Each line uses the caller's pPatente followed by the transit's
                        // _FECHA_TRANSITO, _FECHA_COMPRA_PASE, _PLAZO_COMPRA and
                        // _CONCESIONARIA_TRANSITO.
                        arregloDatos += ";" + pPatente + "," + transitosNoFacturados[i]._FECHA_TRANSITO + "," + transitosNoFacturados[i]._FECHA_COMPRA_PASE + "," + transitosNoFacturados[i]._PLAZO_COMPRA + "," + transitosNoFacturados[i]._CONCESIONARIA_TRANSITO;
                    }

                    // The list is known to be non-empty, so arregloDatos starts with ';' and this
                    // strip is always in range.
                    var arrayTransitoNOFact = arregloDatos.Substring(1, arregloDatos.Length - 1);

                    byte[] arregloIPA = Encoding.ASCII.GetBytes("107~3~" + arrayTransitoNOFact);

                    //Se uso un proceso asíncrono para obtener respuesta del servido
                    await Task.Delay(50);

                    Console.WriteLine("Connecting to server...\n");
                    pipeClient.Connect(PipeClient.TiempoConexion);

                    pipeClient.Write(arregloIPA, 0, arregloIPA.Length);
                    StreamReader sr = new StreamReader(pipeClient);
                    resp = sr.ReadToEnd();

                    Console.Write(pipeClient);
                    pipeClient.Close();


                    //Registrar movimiento//
                    movimiento = new Movimiento(
                            fechaMovimiento: DateTime.Now,
                            tipoMovimiento: TipoMovimiento.TransitosNoFacturados,
                            subTipoMovimiento: SubTipoMovimiento.ImpresionTransitosNoFacturados,
                            descripcion: "Impresión Transitos No Facturados",
                            rutCliente: pPatente,
                            registroExitoso: true
                        );
                    movimiento.InsertarRegistroAsync();


                    return Ok(resp);
                }
            }
            else
            {
                // Thrown outside any try block, so the client receives it directly as 404.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound, "No se encuentran registros"));
            }
        }


        [HttpGet]
        [Route("printBoleta")]
        public async Task<IHttpActionResult> PrintBoleta(string boletas, string rut)
        {
            string resp = string.Empty;

            var noMensaje = boletas.Substring(1, boletas.Length - 1);
            string[] rows = noMensaje.Split(';');

            var strBoletas = string.Empty;
            // GetBoleta itself throws 404 for a RUT with no invoices, and it logs a query movement
            // before the print movement below.
            List<BoletaDto> listaBoletas = this.GetBoleta(rut);

            if (listaBoletas.Count > 0)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    string[] cols = rows[i].Split(',');
                    // A row without a ',' throws IndexOutOfRangeException here, and this action
                    // does not catch it.
                    string numeroBoleta = cols[1];

                    for (int j = 0; j < listaBoletas.Count(); j++)
                    {
                        if (listaBoletas[j]._numeroBoleta == cols[1])
                        {
                            // For example, rows "X,1001" and "X,1002" where only invoice 1001
                            // exists give ";link1001,1001". If an invoice number appears more than
                            // once in the list, it adds one line per occurrence.
                            strBoletas = strBoletas + ";" + listaBoletas[j]._linkBoleta.ToString() + "," + numeroBoleta;
                        }
                    }
                }

                // When none of the requested numbers exist for this RUT, the request ends in 404
                // before any pipe connection is made.
                if (strBoletas == string.Empty)
                    throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound, "No se encuentran registros"));

                using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
         PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                {

                    var arregloDatos = strBoletas.Substring(1, strBoletas.Length - 1);

                    byte[] byteArreglo = Encoding.ASCII.GetBytes("101~pdf~" + arregloDatos);

                    //Se uso un proceso asíncrono para obtener respuesta del servido
                    await Task.Delay(50);

                    Console.WriteLine("Connecting to server...\n");
                    pipeClient.Connect(PipeClient.TiempoConexion);

                    pipeClient.Write(byteArreglo, 0, byteArreglo.Length);
                    StreamReader sr = new StreamReader(pipeClient);
                    resp = sr.ReadToEnd();

                    Console.Write(pipeClient);
                    pipeClient.Close();

                    //Registrar movimiento//
                    movimiento = new Movimiento(
                            fechaMovimiento: DateTime.Now,
                            tipoMovimiento: TipoMovimiento.Impresion,
                            subTipoMovimiento: SubTipoMovimiento.ImpresionBoleta,
                            descripcion: "Impresión Boleta",
                            rutCliente: rut,
                            registroExitoso: true
                        );
                    movimiento.InsertarRegistroAsync();


                    await Task.Delay(50);
                }

            }

            // resp is the server's raw reply text.
            return Ok(resp);

        }

        [HttpGet]
        [Route("printBoletaDetalle")]
        public async Task<IHttpActionResult> PrintBoletaDetalle(string boletas, string rut)
        {

            string resp = string.Empty;
            string respDetalle = string.Empty;



            //Bloque de busqueda de datos
            //-----------------------------
            var noMensaje = boletas.Substring(1, boletas.Length - 1);
            string[] rows = noMensaje.Split(';');
            string rest = string.Empty;

            // Uses GetBoleta in the same way as PrintBoleta, with the same 404 when the RUT has no
            // invoices and the same extra query movement.
            List<BoletaDto> listaBoletas = this.GetBoleta(rut);

            if (listaBoletas.Count > 0)
            {

                foreach (string row in rows)
                {

                    string[] cols = row.Split(',');
                    // The same two-column row format as PrintBoleta; a row without a ',' throws
                    // here.
                    string numeroBoleta = cols[1];

                    var strBoletas = string.Empty;
                    var arregloDatos = string.Empty;

                    for (int i = 0; i < listaBoletas.Count(); i++)
                    {
                        //Comprobacion dirigida por número de boleta ingresada,
                        //Se comprueba la boleta y se obtiene un registro sólo de esa boleta o más que pudiera tener misma boleta 
                        if (listaBoletas[i]._numeroBoleta == cols[1])
                        {
                            //Arreglo con parámetros dirigidos hacia Impresora para boleta
                            strBoletas = ";" + listaBoletas[i]._linkBoleta.ToString() + "," + numeroBoleta;
                            // Holds the first reply split on '~'. The second exchange below reads
                            // it to decide whether to print detail and what to add to rest.
                            string[] result;


                            /**************************************/
                            //Inicio impresión boleta//
                            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                                            PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                            {
                                var arr = strBoletas.Substring(1, strBoletas.Length - 1);

                                // Each matching invoice goes out in its own message, so the
                                // failure or success of one invoice is judged on its own.
                                byte[] message = Encoding.ASCII.GetBytes("101~pdf~" + arr);

                                //Se uso un proceso asíncrono para obtener respuesta del servido
                                await Task.Delay(50);

                                Console.WriteLine("Connecting to server...\n");
                                pipeClient.Connect(PipeClient.TiempoConexion);

                                pipeClient.Write(message, 0, message.Length);
                                StreamReader stream = new StreamReader(pipeClient);
                                resp = stream.ReadToEnd();
                                result = resp.Split(new char[] { '~' });

                                Console.Write(pipeClient);

                                //Registrar movimiento//
                                movimiento = new Movimiento(
                                        fechaMovimiento: DateTime.Now,
                                        tipoMovimiento: TipoMovimiento.Impresion,
                                        subTipoMovimiento: SubTipoMovimiento.ImpresionBoleta,
                                        descripcion: "Impresión Boleta Detalle",
                                        rutCliente: rut,
                                        registroExitoso: true
                                    );
                                // Logged after the first reply has been read, before the detail
                                // step runs, and whatever that reply said.
                                movimiento.InsertarRegistroAsync();

                                //Se uso un proceso asíncrono para obtener respuesta del servido
                                await Task.Delay(50);

                                //Tiempo de espera de respuesta
                                Thread.Sleep(3000);
                            }

                            // This second connection is created only after the first one has been
                            // disposed and the three-second Thread.Sleep has ended. It is
                            // connected only when there is detail to send.
                            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                                PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                            {
                                // When the invoice print does not reply "OK", the detail step is
                                // skipped and the invoice number is added to rest.
                                if (result[0] == "OK")
                                {
                                    // double.Parse reads _totalBoleta using the server's culture.
                                    // For example, "85000" goes on to detail printing, while
                                    // "120000" adds the number to rest without any detail
                                    // exchange.
                                    if (double.Parse(listaBoletas[i]._totalBoleta) <= 100000.00)
                                    {

                                        if (listaBoletas[i].detalleTransito != null && listaBoletas[i].detalleTransito.Count > 0)
                                        {

                                            List<DetalleTransitoDto> det = listaBoletas[i].detalleTransito;
                                            arregloDatos = string.Empty;

                                            for (int j = 0; j < det.Count; j++)
                                            {
                                                arregloDatos += ";" + det[j].patenteTransito + "," + det[j].fechaTransito.ToString() + "," + det[j].horaTransito.ToString() + "," + det[j].porticoTransito + "," + det[j].concesionariaTransito + "," + numeroBoleta;
                                            }

                                            var arrayDetalle = arregloDatos.Substring(1, arregloDatos.Length - 1);

                                            byte[] arregloDetalle = Encoding.ASCII.GetBytes("107~2~" + arrayDetalle);

                                            //Se uso un proceso asíncrono para obtener respuesta del servido
                                            await Task.Delay(50);

                                            Console.WriteLine("Connecting to server...\n");
                                            pipeClient.Connect(PipeClient.TiempoConexion);

                                            pipeClient.Write(arregloDetalle, 0, arregloDetalle.Length);
                                            StreamReader srDetalle = new StreamReader(pipeClient);
                                            respDetalle = srDetalle.ReadToEnd();
                                            string[] resultDetalle = respDetalle.Split(new char[] { '~' });

                                            Console.Write(pipeClient);
                                            pipeClient.Close();

                                            // When detail printing succeeds, result[1] from the
                                            // invoice-print reply is added to rest if it is not
                                            // empty. Reading that index requires that reply to
                                            // contain at least one '~'.
                                            if (resultDetalle[0] == "OK")
                                            {
                                                if (result[1] == "")
                                                {
                                                    // rest is never null at this point, so this line
                                                    // leaves it unchanged.
                                                    rest = rest ?? "";
                                                }
                                                else
                                                {
                                                    rest = rest + ", " + result[1];
                                                }

                                            }
                                            else
                                                rest = rest + ", " + cols[1];

                                        }
                                        else
                                        {
                                            // An invoice with no detail lines is added to rest as
                                            // a failure.
                                            rest = rest + ", " + cols[1];

                                        }


                                    }
                                    else
                                        rest = rest + ", " + cols[1];
                                }
                                else
                                    rest = rest + ", " + cols[1];
                            }
                            //Fin de impresión boleta//
                            /**************************************/
                        }
                    }
                }
            }

            // For example, rest ", 1001, 1002" is returned as " 1001, 1002".
            if (rest == "")
            {
                rest = "OK";
                return Ok(rest);
            }
            else
                return Ok(rest.Substring(1, rest.Length - 1));


        }

        [HttpGet]
        [Route("cedula")]
        public async Task<IHttpActionResult> ObtenerRutCedula()
        {
            string[] result;

            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                        PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
            {
                byte[] message = Encoding.ASCII.GetBytes("104~1~30");

                string resp = string.Empty;
                Console.WriteLine("Connecting to server...\n");
                pipeClient.Connect(PipeClient.TiempoConexion);

                pipeClient.Write(message, 0, message.Length);
                StreamReader stream = new StreamReader(pipeClient);
                resp = stream.ReadToEnd();
                result = resp.Split(new char[] { '~' });

                Console.Write(pipeClient);
                pipeClient.Close();

                //Se uso un proceso asíncrono para obtener respuesta del servido
                await Task.Delay(50);
            }


            return Ok(result);


        }

        [HttpGet]
        [Route("cedulaDedo")]
        public async Task<IHttpActionResult> ObtenerDedoCedula()
        {
            string[] result;

            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                        PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
            {
                byte[] message = Encoding.ASCII.GetBytes("105~1~30");

                string resp = string.Empty;
                Console.WriteLine("Connecting to server...\n");
                pipeClient.Connect(PipeClient.TiempoConexion);

                pipeClient.Write(message, 0, message.Length);
                StreamReader stream = new StreamReader(pipeClient);
                resp = stream.ReadToEnd();
                result = resp.Split(new char[] { '~' });

                Console.Write(pipeClient);
                pipeClient.Close();

                //Se uso un proceso asíncrono para obtener respuesta del servido
                await Task.Delay(50);
            }


            return Ok(result);

        }

        [HttpGet]
        [Route("cedulaValida")]
        public async Task<IHttpActionResult> ValidarHuella()
        {
            string[] result;

            using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                        PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
            {
                byte[] message = Encoding.ASCII.GetBytes("106~1~30");

                string resp = string.Empty;
                Console.WriteLine("Connecting to server...\n");
                pipeClient.Connect(PipeClient.TiempoConexion);

                pipeClient.Write(message, 0, message.Length);
                StreamReader stream = new StreamReader(pipeClient);
                resp = stream.ReadToEnd();
                result = resp.Split(new char[] { '~' });

                Console.Write(pipeClient);
                pipeClient.Close();

                //Se uso un proceso asíncrono para obtener respuesta del servido
                await Task.Delay(50);
            }


            return Ok(result);

        }

        [HttpGet]
        [Route("printCuponPago")]
        public async Task<IHttpActionResult> ImprimirCuponPago(string arregloDatos)
        {

            string resp = string.Empty;
            coreGarmetro = new GetGARMETRO();

            try
            {
                using (var pipeClient = new NamedPipeClientStream(".", "componentPipe",
                       PipeDirection.InOut, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                {

                    // Drops the first character, as the other print endpoints do; a null or empty
                    // arregloDatos throws before any connection is made.
                    var noMensaje = arregloDatos.Substring(1, arregloDatos.Length - 1);

                    byte[] messageBytes = Encoding.ASCII.GetBytes("102~NII ExD NP-K3053~" + noMensaje);

                    //Se uso un proceso asíncrono para obtener respuesta del servido
                    await Task.Delay(50);

                    Console.WriteLine("Connecting to server...\n");
                    pipeClient.Connect(PipeClient.TiempoConexion);

                    pipeClient.Write(messageBytes, 0, messageBytes.Length);
                    StreamReader stream = new StreamReader(pipeClient);
                    resp = stream.ReadToEnd();

                    Console.Write(pipeClient);
                    pipeClient.Close();

                    //Registrar movimiento//
                    movimiento = new Movimiento(
                            fechaMovimiento: DateTime.Now,
                            tipoMovimiento: TipoMovimiento.Impresion,
                            subTipoMovimiento: SubTipoMovimiento.ImpresionCertificado,
                            descripcion: "Impresión Cupon Pago",
                            rutCliente: "",
                            registroExitoso: true
                        );
                    // Logged with the ImpresionCertificado subtype and an empty rutCliente.
                    movimiento.InsertarRegistroAsync();



                    return Ok(resp);
                }
            }
            catch (HttpResponseException)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

        }

        [HttpGet]
        [Route("pruebaUsabilidad")]
        public void PruebaUsabilidad()
        {
            movimiento = new Movimiento(
                                fechaMovimiento: DateTime.Now,
                                tipoMovimiento: TipoMovimiento.Ingreso,
                                subTipoMovimiento: SubTipoMovimiento.Ingreso_RUT,
                                descripcion: "Mensaje de prueba",
                                rutCliente: "1-9",
                                registroExitoso: true
                            );
            movimiento.InsertarRegistroAsync();
        }

        [HttpGet]
        [ActionName("transitos")]
        public async Task<IHttpActionResult> GetTransitos(string pPatente)
        {
            string transitos = string.Empty;
            coreGarmetro = new GetGARMETRO();
            try
            {
                transitos = coreGarmetro.GetTransitos(pPatente);

                //Se uso un proceso asíncrono para obtener respuesta del servido
                if (!transitos.Equals(string.Empty))
                    await Task.Delay(50);

                return Ok(transitos);
            }
            catch (HttpResponseException)
            {
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
        }
    }
}
