/*
 * Queries remote SOAP services for a customer's tag data, account balances, latest invoices,
 * billed and unbilled transits and certificates, and maps each response into DTOs or a yes/no
 * string. Each service-calling method follows the same path: it reads an endpoint key and three
 * binding settings from appSettings, builds a BasicHttpBinding, a ChannelFactory and a channel,
 * makes one request, maps mostly the first response element, then closes the channel and factory.
 * The binding, endpoint and factory fields are shared instance state that each call overwrites,
 * and the catch blocks abort whichever factory the method uses. Endpoint-not-found and server-busy
 * errors are logged and swallowed, so the caller gets whatever result was built so far. Timeouts
 * and unexpected exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2;
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_3;
using ConsultaInfoTagWS = GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2.ConsultaInfoTagWS;
using responseTablaDetalleTransitoDTO = GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2.responseTablaDetalleTransitoDTO;

namespace GARMETRO.Autoconsulta.core
{
    /// <summary>
    /// Implements IGetGARMETRO explicitly, so its query methods can only be called through an
    /// IGetGARMETRO reference, not through a GetGARMETRO-typed variable.
    /// </summary>
    public class GetGARMETRO : IGetGARMETRO
    {

        /// <summary>
        /// Each instance has its own fields, so concurrent calls on their own GetGARMETRO share no
        /// factory; each query method replaces them with a new binding, endpoint or factory before
        /// it uses them, and closes its factory when it is done.
        /// </summary>
        public BasicHttpBinding garmetroBinding = null;
        /// <summary>
        /// Holds the address read from appSettings by the latest service call on this instance;
        /// each method that reaches a service builds a new one before its request.
        /// </summary>
        public EndpointAddress garmetroEndpoint = null;
        /// <summary>
        /// Factory for the tag-information contract, used by GetInformacionCliente, GetSaldo and
        /// GetBoletas; their catch blocks abort this field.
        /// </summary>
        public ChannelFactory<ConsultaInfoTagWS> garmetroChannelConsultaTAG = null;
        /// <summary>
        /// Factory for the infractor contract, used by GetTransitosNoFacturados,
        /// GetTransitosFacturados and GetTransitos.
        /// </summary>
        public ChannelFactory<SVC_GARMETRO_3.ConsultaInfoTagWS> garmetroChannelInfractor = null;
        /// <summary>
        /// Factory for the certificate contract; only GetCertificados creates, closes or aborts it.
        /// </summary>
        public ChannelFactory<SVN_GARMETRO_4.ZWSAVN_Certificados1> anvChannelCertificados = null;


        /// <summary>
        /// These strings are appSettings keys, not addresses; the service URL is the value stored
        /// under each key.
        /// </summary>
        static string endPointConsultaTag = "GARMETRO.SVC.InformacionTAG";
        static string endPointInfractor = "GARMETRO.SVC.ConsultaInfractor";
        static string endPointCertificados = "GARMETRO.SVC.Certificado";
        /// <summary>
        /// The three binding keys below are shared by all services and read again on every call, so
        /// a config change applies to later calls without recreating the instance.
        /// </summary>
        static string MaxReceivedMessageSize = "GARMETRO.SVC.MaxReceivedMessageSize";
        /// <summary>
        /// For a buffered BasicHttpBinding, WCF requires MaxBufferSize to equal
        /// MaxReceivedMessageSize, so these two settings should hold the same number or the channel
        /// cannot be built.
        /// </summary>
        static string MaxBufferSize = "GARMETRO.SVC.MaxBufferSize";
        /// <summary>
        /// Read as a whole number of seconds and used only as SendTimeout; for example a value of
        /// 30 gives a 30-second limit per request.
        /// </summary>
        static string TimeOut = "GARMETRO.SVC.TimeOut";



        /// <summary>
        /// Returns one ClienteDto for the rut, or null when the endpoint key is missing or empty,
        /// when the service reports the client as absent, or when a swallowed error occurs before
        /// the DTO is created.
        /// </summary>
        ClienteDto IGetGARMETRO.GetInformacionCliente(string pRut)
        {
            // Prefixes every log entry written by this method.
            string metodo = "[GetInformacionCliente]";
                // Built outside the try, so an exception from this constructor reaches the caller
                // without being logged.
                ZRFC_INFORMACION_TAG _zRFC_INFORMACION_TAG = new ZRFC_INFORMACION_TAG(pRut);

                // Stays null unless the service call succeeds and the client exists.
                ClienteDto pClienteDto = null;

            try
            {
                Log.Write(metodo, "Inicio de la clase", Evento.Inicio);
                // A missing or empty endpoint key skips the request entirely and the method
                // returns null.
                if (ConfigurationManager.AppSettings[endPointConsultaTag] != null && !ConfigurationManager.AppSettings[endPointConsultaTag].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointConsultaTag];
                    // These three keys must exist and hold integers; a missing key or non-numeric
                    // text throws here and is rethrown by the general catch.
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    // A new factory is created on every call and replaces the field, so the catch
                    // blocks abort the factory of this call.
                    garmetroChannelConsultaTAG = new ChannelFactory<ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    ConsultaInfoTagWS infoTagWS = garmetroChannelConsultaTAG.CreateChannel();
                    // The service returns an array; a zero-length array makes the index below
                    // throw, and that exception is rethrown by the general catch.
                    responseConsultaInfoTagDTO[] cliGARMETRO = infoTagWS.ZRFC_INFORMACION_TAG(_zRFC_INFORMACION_TAG).@return;

                    // Both conditions are needed: a rut of "NO-EXISTE" with any other status does
                    // not return here and goes on into the mapping loop.
                    if (cliGARMETRO[0].rut == "NO-EXISTE" && cliGARMETRO[0].status == "NOK")
                    {
                        Log.Write(metodo, "Cliente no existe", Evento.Information);
                        Log.Write(metodo, cliGARMETRO[0].messageStatus, Evento.Information);
                        // Closes the factory before the early return, which also skips the closing
                        // Fin log entry.
                        garmetroChannelConsultaTAG.Close();
                        return pClienteDto;
                    }
                    pClienteDto = new ClienteDto();

                    // Every iteration writes to the same pClienteDto, so with two response
                    // elements the rut, name, email and flags left in the DTO are those of the
                    // second one.
                    for (int i = 0; i <= cliGARMETRO.Length - 1; i++)
                    {
                        // Uppercased here, so the local lookup below receives the uppercased rut.
                        pClienteDto.CliRut = cliGARMETRO[i].rut.ToUpper();
                        pClienteDto.CliNombre = cliGARMETRO[i].nombreCliente.ToUpper();
                        pClienteDto.CliEmail = cliGARMETRO[i].email.ToUpper();

                        // Only an empty string gives "NO"; any other text, including whitespace,
                        // gives "SI".
                        string cliJud = cliGARMETRO[i].empresaJudicial.ToString();
                        if (cliJud == "")
                            pClienteDto.CliJudicial = "NO";
                        else
                            pClienteDto.CliJudicial = "SI";

                        // One local lookup per response element, each with the rut just set; the
                        // last result is the one kept.
                        GeneralDao generalDao = new GeneralDao();
                        pClienteDto.CliVerificacion = generalDao.obtenerInformacionClienteLocal(pClienteDto.CliRut);

                    }


                    ((IClientChannel)infoTagWS).Close();
                    // The channel is closed first, then its factory, only on the success path.
                    garmetroChannelConsultaTAG.Close();
                }
            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: the method goes on to log and return pClienteDto as it stands,
                // usually null.
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
            }
            catch (ServerTooBusyException e)
            {
                // Also swallowed, with the same result as the case above.
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
            }
            catch (TimeoutException e)
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own catch; it is rethrown after aborting.
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
                throw;
            }
            catch (CommunicationException e)
            {
                // EndpointNotFoundException and ServerTooBusyException derive from
                // CommunicationException, so the language requires them to be caught above this
                // block; in this method the remaining communication errors are rethrown.
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
                throw;
            }
            catch (Exception e)
            {
                // Any other error, such as a parse failure or an empty response, is logged and
                // rethrown.
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
                throw;
            }

            // Convert.ToString of a null DTO yields an empty string, so the Fin entry is still
            // written for a null result.
            Log.Write(metodo, Convert.ToString(pClienteDto), Evento.Fin);
            return pClienteDto;
        }




        /// <summary>
        /// Builds one SaldoDto per contract account of the first response element; returns null for
        /// an absent client, an empty list when the endpoint key is missing, and the rows built so
        /// far when an error is swallowed.
        /// </summary>
        List<SaldoDto> IGetGARMETRO.GetSaldo(string strRut)
        {
            string metodo = "[GetSaldo]";
                ZRFC_INFORMACION_TAG _zRFC_INFORMACION_TAG = new ZRFC_INFORMACION_TAG(strRut);
                // Returned empty when the endpoint key is missing or empty, since no request is
                // made.
                List<SaldoDto> saldos = new List<SaldoDto>();
            try
            {
                Log.Write(metodo, "Inicio de la clase", Evento.Inicio);
                if (ConfigurationManager.AppSettings[endPointConsultaTag] != null && !ConfigurationManager.AppSettings[endPointConsultaTag].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointConsultaTag];
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    garmetroChannelConsultaTAG = new ChannelFactory<ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    ConsultaInfoTagWS infoTagWS = garmetroChannelConsultaTAG.CreateChannel();
                    responseConsultaInfoTagDTO[] cliGARMETRO = infoTagWS.ZRFC_INFORMACION_TAG(_zRFC_INFORMACION_TAG).@return;
                    
                    // Only the rut is checked here; the result is null rather than an empty list,
                    // so callers can tell "no client" from "no configuration".
                    if (cliGARMETRO[0].rut == "NO-EXISTE")
                    {
                        Log.Write(metodo, "NO-EXISTE CLIENTE", Evento.Inicio);
                        garmetroChannelConsultaTAG.Close();
                        return null;
                    }

                    // Accounts come only from element [0]; any further response elements are
                    // ignored.
                    for (int i = 0; i <= cliGARMETRO[0].tablaCuentaContrato.Length - 1; i++)
                    {
                        SaldoDto saldo = new SaldoDto();
                        // Int32.Parse drops leading zeros, so "0001234" becomes 1234; non-numeric
                        // text or a value beyond Int32 throws and is rethrown, discarding the rows
                        // already built.
                        saldo._nroCliente = Int32.Parse(cliGARMETRO[0].tablaCuentaContrato[i].cuentaContrato);
                                                                        
                        // tip_cta is already uppercase, so the later ToUpper calls leave it
                        // unchanged.
                        string tip_cta = cliGARMETRO[0].tablaCuentaContrato[i].tipoCuenta.ToUpper();
                        string inhabilitada = cliGARMETRO[0].tablaCuentaContrato[i].inhabilitada.ToUpper();
                        // The exact text "INFRACTORA" is shown alone; any other type gets the
                        // disabled flag appended, for example type "X" with flag "Y" becomes "X -
                        // Y".
                        if (tip_cta.ToString() == "INFRACTORA")
                            saldo._tipoCuenta = tip_cta.ToUpper();
                        else
                        {
                            saldo._tipoCuenta = tip_cta.ToUpper() + " - " + inhabilitada.ToUpper();
                        }
                        
                        // N0 rounds to a whole number with the current culture's group separator;
                        // for example "15300.6" gives "15,301" under en-US.
                        saldo._saldoPendiente = String.Format("{0:N0}", double.Parse(cliGARMETRO[0].tablaCuentaContrato[i].saldoCuenta.ToString()));

                        
                        string cFecha = cliGARMETRO[0].tablaCuentaContrato[i].fechaVencimiento.ToString();
                                                
                        // "00000000" means there is no due date, and _fechaVencimiento is left
                        // unset. Otherwise the value is yyyymmdd, reordered to dd/mm/yyyy and read
                        // day first whatever the current culture.
                        if (cFecha != "00000000")
                        {
                            DateTime trFchVencimiento = new UtilsCore().ConvertirFecha(cFecha);
                            // The "d" format uses the current culture's short date pattern, so the
                            // displayed order of day, month and year depends on the running
                            // thread.
                            saldo._fechaVencimiento= trFchVencimiento.ToString("d");
                        }

                        // The client name is copied onto every row, since it belongs to element
                        // [0] and not to the account.
                        saldo._nombreCliente = cliGARMETRO[0].nombreCliente.ToUpper();

                        // Null or empty gives "0"; otherwise Int64.Parse drops leading zeros, so
                        // "000098765" becomes "98765", and non-numeric text throws and is
                        // rethrown.
                        if ((cliGARMETRO[0].tablaCuentaContrato[i].numeroUltimaBoleta == "") || (cliGARMETRO[0].tablaCuentaContrato[i].numeroUltimaBoleta == null))
                        {
                            saldo._numeroBoleta = "0";
                        }
                        else
                        {
                            saldo._numeroBoleta = Convert.ToString(Int64.Parse(cliGARMETRO[0].tablaCuentaContrato[i].numeroUltimaBoleta));
                        }

                        // Same rule as the invoice number: null or empty gives "0", otherwise
                        // leading zeros are removed through Int64.Parse.
                        string num_doc_pago = cliGARMETRO[0].tablaCuentaContrato[i].numeroDocumentoPago;
                        if ((num_doc_pago == null) || (num_doc_pago == ""))
                        {
                            saldo._numeroDocumentoPago = "0";
                        }
                        else
                        {
                            saldo._numeroDocumentoPago = Convert.ToString(Int64.Parse(num_doc_pago));
                        }
                        saldos.Add(saldo);

                    }

                    ((IClientChannel)infoTagWS).Close();
                    garmetroChannelConsultaTAG.Close();
                }


            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: the rows added before the failure are still returned.
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
                throw;
            }
            catch (CommunicationException e)
            {
                // In this method communication errors are swallowed too, so the caller receives a
                // partial list instead of an exception.
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            // Reached on the success, missing-key and swallowed-error paths, but not on the early
            // null return.
            Log.Write(metodo, saldos.ToString(), Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);
            return saldos;
        }




        /// <summary>
        /// Builds one BoletaDto per entry in the latest-invoices table of element [0], then fills
        /// in its account type, plates and transits by matching against the other tables of the
        /// same element.
        /// </summary>
        List<BoletaDto> IGetGARMETRO.GetBoletas(string pRut)
        {
            string metodo = "[GetBoletas]";
                ZRFC_INFORMACION_TAG _zRFC_INFORMACION_TAG = new ZRFC_INFORMACION_TAG(pRut);
                // Returned empty when the endpoint key is missing or when the invoices table is
                // null.
                List<BoletaDto> _Boleta = new List<BoletaDto>();
            try
            {
                Log.Write(metodo, "Inicio de la clase", Evento.Inicio);
                if (ConfigurationManager.AppSettings[endPointConsultaTag] != null && !ConfigurationManager.AppSettings[endPointConsultaTag].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointConsultaTag];
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    garmetroChannelConsultaTAG = new ChannelFactory<ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    ConsultaInfoTagWS infoTagWS = garmetroChannelConsultaTAG.CreateChannel();
                    responseConsultaInfoTagDTO[] ultimaBoleta = infoTagWS.ZRFC_INFORMACION_TAG(_zRFC_INFORMACION_TAG).@return;

                    // Only the rut is checked; an absent client gives null rather than an empty
                    // list.
                    if (ultimaBoleta[0].rut == "NO-EXISTE")
                    {
                        garmetroChannelConsultaTAG.Close();
                        return null;
                    }

                    // A null invoices table is not an error: the channel is closed and an empty
                    // list is returned.
                    if (ultimaBoleta[0].tablaUltimasBoletas != null)
                    {
                        for (int i = 0; i < ultimaBoleta[0].tablaUltimasBoletas.Length; i++)
                        {

                            //reporte  patentes
                            responseTablaCuentaContratoDTO[] tablaTipoCuenta = ultimaBoleta[0].tablaCuentaContrato;
                            // These tables are read again on each pass but do not change between
                            // passes.
                            responseTablaPatentesDTO[] tablaPatentes = ultimaBoleta[0].tablaPatentes;
                            responseTablaDetalleTransitoDTO[] tablaDetalleTransito = ultimaBoleta[0].tablaDetalleTransito;


                            responseTablaUltimasBoletasDTO boletas = ultimaBoleta[0].tablaUltimasBoletas[i];

                            // Raw text expected as yyyymmdd; it is reformatted further down.
                            var fecha = boletas.fechaVencimiento;

                            // Kept exactly as received, leading zeros included, because the
                            // account and plate lookups below compare against this raw value.
                            var cuenta = boletas.cuentaContrato;

                            BoletaDto bolDto = new BoletaDto();
                            // TrimStart only changes the displayed copy: "0000123456" becomes
                            // "123456", null becomes "", and "0000" becomes "".
                            bolDto._numeroCliente = (cuenta ?? "").TrimStart('0');
                            bolDto._numeroBoleta = (boletas.numeroBoleta ?? "").TrimStart('0');
                            // Parsed as double and shown with N0, so decimals are rounded; a null
                            // or non-numeric total throws and is rethrown.
                            bolDto._totalBoleta = String.Format("{0:N0}", double.Parse(boletas.totalBoleta));
                            bolDto._estadoBoleta = boletas.pagada;
                            bolDto._linkBoleta = boletas.linkPdf;

                            // The search has no break, so when several rows share the account the
                            // last match decides the type; with no match _tipoCuenta is left
                            // unset.
                            if (tablaTipoCuenta.Count() > 0)
                            {
                                for (int n = 0; (n < tablaTipoCuenta.Length); n++)
                                {
                                    if (tablaTipoCuenta[n].cuentaContrato == cuenta)
                                    {
                                        var tipo_cuenta = tablaTipoCuenta[n].tipoCuenta;
                                        // Unlike GetSaldo, the type is not uppercased, so this
                                        // comparison is case-sensitive and "infractora" gets the
                                        // flag appended.
                                        if (tipo_cuenta == "INFRACTORA")
                                        {
                                            bolDto._tipoCuenta = tipo_cuenta;
                                        }
                                        else
                                        {
                                            bolDto._tipoCuenta = tipo_cuenta + " - " + tablaTipoCuenta[n].inhabilitada.ToString();
                                        }
                                    }
                                }
                            }

                            // A null or empty plates table gives _patente = null, while a
                            // non-empty table with no rows for this account gives an empty list.
                            if (ultimaBoleta[0].tablaPatentes != null && ultimaBoleta[0].tablaPatentes.Count() > 0)
                            {
                                List<PatenteDto> pat = new List<PatenteDto>();

                                for (int n = 0; n < tablaPatentes.Length; n++)
                                {
                                    // A PatenteDto is created for every row but added only when
                                    // the row's account equals the raw cuenta.
                                    PatenteDto patente = new PatenteDto();
                                    if (tablaPatentes[n].numeroCuentaContrato == cuenta)
                                    {
                                        patente._patente = tablaPatentes[n].patente;
                                        pat.Add(patente);

                                    }
                                }
                                bolDto._patente = pat;
                            }
                            else
                            {
                                bolDto._patente = null;
                            }


                            // Only the first eight characters are used: positions 0–3 are the
                            // year, 4–5 the month and 6–7 the day, giving dd/mm/yyyy; a shorter
                            // value leaves the date unset.
                            if (fecha.Length >= 8)
                            {
                                //aaaammdd
                                string año = fecha.Substring(0, 4);
                                string mes = fecha.Substring(4, 2);
                                string dia = fecha.Substring(6, 2);
                                bolDto._fechaVencimiento = string.Format("{0}/{1}/{2}", dia, mes, año);
                            }

                            // When the transit table is null or empty, detalleTransito is left
                            // unassigned rather than set to an empty list.
                            if (tablaDetalleTransito != null && tablaDetalleTransito.Count() > 0)
                            {
                                List<DetalleTransitoDto> transitos = new List<DetalleTransitoDto>();

                                // Both invoice numbers have leading zeros removed before
                                // comparing, so a transit row with "000777" is attached to the
                                // invoice shown as "777".
                                for (int n = 0; n < tablaDetalleTransito.Length; n++)
                                {
                                    //si la boleta es igual al registro llenar lista de transitos
                                    if (bolDto._numeroBoleta == (tablaDetalleTransito[n].numeroBoleta ?? "").TrimStart('0'))
                                    {
                                        DetalleTransitoDto transito = new DetalleTransitoDto();
                                        transito.patenteTransito = tablaDetalleTransito[n].patenteTransito;

                                        string fechaTransito = tablaDetalleTransito[n].fechaTransito;
                                        // Same yyyymmdd reordering as the due date; a shorter
                                        // value leaves fechaTransito unset.
                                        if (fechaTransito.Length >= 8)
                                        {
                                            //aaaammdd
                                            string año = fechaTransito.Substring(0, 4);
                                            string mes = fechaTransito.Substring(4, 2);
                                            string dia = fechaTransito.Substring(6, 2);
                                            transito.fechaTransito = string.Format("{0}/{1}/{2}", dia, mes, año);
                                        }


                                        string horaTransito = tablaDetalleTransito[n].horaTransito;
                                        // The first six characters are read as hhmmss, so "083015"
                                        // becomes "08:30:15"; a shorter value leaves the time
                                        // unset.
                                        if (horaTransito.Length >= 6)
                                        {
                                            //hhmmss
                                            string horas = horaTransito.Substring(0, 2);
                                            string minutos = horaTransito.Substring(2, 2);
                                            string segundos = horaTransito.Substring(4, 2);
                                            transito.horaTransito = string.Format("{0}:{1}:{2}", horas, minutos, segundos);
                                        }



                                        // The untrimmed number is stored here, unlike
                                        // bolDto._numeroBoleta, which has its leading zeros
                                        // removed.
                                        transito.numeroBoleta = tablaDetalleTransito[n].numeroBoleta;
                                        transito.sentidoTransito = tablaDetalleTransito[n].sentidoTransito;
                                        transito.porticoTransito = tablaDetalleTransito[n].porticoTransito;
                                        transito.tipoDia = tablaDetalleTransito[n].tipoDia;
                                        transito.concesionariaTransito = tablaDetalleTransito[n].concesionariaTransito;
                                        // Rate and amount are copied without N0 formatting, unlike
                                        // the invoice total.
                                        transito.tarifaTransito = tablaDetalleTransito[n].tarifaTransito;
                                        transito.valorTransito = tablaDetalleTransito[n].valorTransito;



                                        transitos.Add(transito);

                                    }
                                }

                                // The list can be empty when the table has rows but none belongs
                                // to this invoice.
                                bolDto.detalleTransito = transitos;

                            }


                            _Boleta.Add(bolDto);
                        }
                    }


                    ((IClientChannel)infoTagWS).Close();
                    garmetroChannelConsultaTAG.Close();

                }
                
            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: invoices mapped before the failure are still returned.
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                garmetroChannelConsultaTAG.Abort();
                throw;
            }
            catch (CommunicationException e)
            {
                // Communication errors are swallowed in this method, so a partial list is
                // returned.
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                garmetroChannelConsultaTAG.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            Log.Write(metodo, _Boleta.ToString(), Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);


            return _Boleta;

        }




        /// <summary>
        /// Queries the infractor service by plate and returns one row per unbilled transit, null
        /// when that table is absent, or an empty list when the endpoint key is missing.
        /// </summary>
        List<DETALLE_TRANSITO> IGetGARMETRO.GetTransitosNoFacturados(string pPatente)
        {
            string metodo = "[GetTransitosNoFacturados]";
                // The plate goes in the second argument and an empty string in the first.
                ZRFC_INFORMACION_INFRACTOR _zRFC_INFORMACION_INFRACTOR = new ZRFC_INFORMACION_INFRACTOR("", pPatente);
                List<DETALLE_TRANSITO> _detalleTransito = new List<DETALLE_TRANSITO>();
            try
            {
                Log.Write(metodo, "Inicio de la clase", Evento.Inicio);
                if (ConfigurationManager.AppSettings[endPointInfractor] != null && !ConfigurationManager.AppSettings[endPointInfractor].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointInfractor];
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    garmetroChannelInfractor = new ChannelFactory<SVC_GARMETRO_3.ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    SVC_GARMETRO_3.ConsultaInfoTagWS infractorGARMETRO = garmetroChannelInfractor.CreateChannel();
                    responseConsultaInfractorDTO[] transitos = infractorGARMETRO.ZRFC_INFORMACION_INFRACTOR(_zRFC_INFORMACION_INFRACTOR).@return;

                    // Only the unbilled table is checked; a null table returns null after closing
                    // the factory.
                    if (transitos[0].tablaTransitosNoFact == null)
                    {
                        garmetroChannelInfractor.Close();
                        return null;
                    }

                    for (int i = 0; i < transitos[0].tablaTransitosNoFact.Length; i++)
                    {

                        DETALLE_TRANSITO trans = new DETALLE_TRANSITO();
                        // ToString on the concession value throws if it is null, and that
                        // exception is rethrown.
                        trans._CONCESIONARIA_TRANSITO = transitos[0].tablaTransitosNoFact[i].concesionariaTransito.ToString();


                        // Both dates go through ConvertirFecha and are shown with the current
                        // culture's short date pattern.
                        DateTime fchTransito = new UtilsCore().ConvertirFecha(transitos[0].tablaTransitosNoFact[i].fechaTransito);
                        trans._FECHA_TRANSITO = fchTransito.ToString("d");

                        DateTime fchCompra = new UtilsCore().ConvertirFecha(transitos[0].tablaTransitosNoFact[i].fechaPlazoCompra);
                        trans._FECHA_COMPRA_PASE = fchCompra.ToString("d");
                        // DateTime.Compare is positive only when the purchase deadline is later
                        // than the current local date and time, which yields "En Plazo"; an equal
                        // or earlier deadline yields "Fuera de Plazo".
                        int cResultado = DateTime.Compare(fchCompra, DateTime.Now);

                        if (cResultado > 0)
                        {
                            trans._PLAZO_COMPRA = "En Plazo";
                        }
                        else
                        {
                            trans._PLAZO_COMPRA = "Fuera de Plazo";
                        }

                        _detalleTransito.Add(trans);
                            

                    }

                    ((IClientChannel)infractorGARMETRO).Close();
                    garmetroChannelInfractor.Close();
                }
                
            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: the transits mapped so far are returned.
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            catch (CommunicationException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            Log.Write(metodo, _detalleTransito.ToString(), Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);
            return _detalleTransito;
        }


        /// <summary>
        /// Maps each billed transit of the first infractor response into a TransitosFacturadosDto;
        /// unlike the other queries it writes no start log entry.
        /// </summary>
        List<TransitosFacturadosDto> IGetGARMETRO.GetTransitosFacturados(string pPatente)
        {
            string metodo = "[GetTransitosFacturados]";
            ZRFC_INFORMACION_INFRACTOR _zRFC_INFORMACION_INFRACTOR = new ZRFC_INFORMACION_INFRACTOR("", pPatente);
            List<TransitosFacturadosDto> _transitosFact = new List<TransitosFacturadosDto>();
            
            try
            {
                if (ConfigurationManager.AppSettings[endPointInfractor] != null && !ConfigurationManager.AppSettings[endPointInfractor].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointInfractor];
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    garmetroChannelInfractor = new ChannelFactory<SVC_GARMETRO_3.ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    SVC_GARMETRO_3.ConsultaInfoTagWS infractorGARMETRO = garmetroChannelInfractor.CreateChannel();
                    responseConsultaInfractorDTO[] transitosFact = infractorGARMETRO.ZRFC_INFORMACION_INFRACTOR(_zRFC_INFORMACION_INFRACTOR).@return;

                    // A null billed table returns null, while a missing endpoint key returns an
                    // empty list.
                    if (transitosFact[0].tablaTransitosFact == null)
                    {
                        garmetroChannelInfractor.Close();
                        return null;
                    }

                    responseTablaTransitosFacturadosDTO[] infTablaFacturados = transitosFact[0].tablaTransitosFact;

                    for (int n = 0; n <= transitosFact[0].tablaTransitosFact.Length - 1; n++)
                    {

                        TransitosFacturadosDto transF = new TransitosFacturadosDto();
                        // Parsing as double removes leading zeros, so "0000123" becomes "123".
                        transF._numeroBoleta = Convert.ToString(double.Parse(infTablaFacturados[n].numeroBoleta.ToString()));
                        // Rounded to a whole number with the current culture's group separator.
                        transF._totalBoleta = String.Format("{0:N0}", double.Parse(infTablaFacturados[n].totalBoleta));
                        string cFecha= infTablaFacturados[n].fechaVencimiento;
                        // A date whose numeric value is zero, such as "00000000", is shown as
                        // "Error de Fecha"; non-numeric text throws here and is rethrown.
                        if (double.Parse (cFecha) ==0)
                        {
                            transF._fechaVencimiento = "Error de Fecha";
                        }
                        else { 
                            DateTime trFchVencimiento = new UtilsCore().ConvertirFecha(infTablaFacturados[n].fechaVencimiento);
                            transF._fechaVencimiento = trFchVencimiento.ToString("d");
                        }
                        // ToString throws if pagada is null; the exception is rethrown by the
                        // general catch.
                        transF._estado = infTablaFacturados[n].pagada.ToString();

                        _transitosFact.Add(transF);

                    }

                    ((IClientChannel)infractorGARMETRO).Close();
                    garmetroChannelInfractor.Close();
                }
                
            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: the rows built so far are returned.
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            catch (CommunicationException e)
            {
                // Communication errors are swallowed here as well, so a partial list is returned.
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            Log.Write(metodo, _transitosFact.ToString(), Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);
            return _transitosFact;
        }

        /// <summary>
        /// Requests certificates for a rut and plate and maps each billed trip into a
        /// CertificadosDto; an empty list means either a "0" result from the service or a swallowed
        /// error.
        /// </summary>
        List<CertificadosDto> IGetGARMETRO.GetCertificados(string pRut, string pPatente)
        {
            string metodo = "[GetCertificados]";
            SVN_GARMETRO_4.ZCERTIFICADO _zCERT = new SVN_GARMETRO_4.ZCERTIFICADO();
            // These two request fields hold the same literal values on every call; only plate and
            // rut vary.
            _zCERT.I_CONCES = "4";
            // Calling ToString on a null plate or rut throws before the try, so that error reaches
            // the caller unlogged.
            _zCERT.I_PATENTE = pPatente.ToString();
            _zCERT.I_RUT = pRut.ToString();
            _zCERT.I_VIAJES_INFRACTORES = "X";

            List<CertificadosDto> _Certificados = new List<CertificadosDto>();
            

            try
            {
                        // Unlike the other methods, the endpoint key is not checked for null or
                        // empty first; a missing key makes this constructor throw and the general
                        // catch rethrows.
                        garmetroEndpoint = new EndpointAddress(ConfigurationManager.AppSettings[endPointCertificados]);

                int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                garmetroBinding = new BasicHttpBinding
                {
                    MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                    MaxBufferSize = internalMaxBufferSize,
                    SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                };
                // This factory is kept in its own field, so a call here does not replace the tag
                // or infractor factories.
                anvChannelCertificados = new ChannelFactory<SVN_GARMETRO_4.ZWSAVN_Certificados1>(garmetroBinding, garmetroEndpoint);
                SVN_GARMETRO_4.ZWSAVN_Certificados1 channel = anvChannelCertificados.CreateChannel();


                SVN_GARMETRO_4.outZcertificado cerGARMETRO = channel.ZCERTIFICADO(_zCERT).@return;

                // A RESULTADO of "0" returns the still-empty list after closing the factory, not
                // null.
                if (cerGARMETRO.RESULTADO == "0")
                {
                    anvChannelCertificados.Close();
                    return _Certificados;
                }

                for (int i = 0; i < cerGARMETRO.i_VIAJE_FACTU.Length; i++)
                {

                    CertificadosDto _certi = new CertificadosDto();

                    _certi._patente = cerGARMETRO.i_VIAJE_FACTU[i].ZPATENTE.ToUpper();
                    // Going through double removes leading zeros from the folio, so "000045"
                    // becomes "45".
                    _certi._folio = Convert.ToString(double.Parse(cerGARMETRO.i_VIAJE_FACTU[i].XBLNR.ToString()));

                    string cFecha = cerGARMETRO.i_VIAJE_FACTU[i].ZF_PT.ToString();

                    // A date that parses to zero is shown as "Error de Fecha". Any other value is
                    // read as yyyymmdd, reordered to dd/mm/yyyy and read day first whatever the
                    // current culture.
                    if (double.Parse(cFecha) == 0)
                    {
                        _certi._fechaTransito = "Error de Fecha";
                    }
                    else
                    {


                        DateTime trFchTransito = new UtilsCore().ConvertirFecha(cFecha);
                        _certi._fechaTransito = trFchTransito.ToString("d");
                    }
                    // AUGDT is formatted directly with "d" without going through ConvertirFecha,
                    // so it uses the current culture's short date pattern.
                    _certi._fechaPago = cerGARMETRO.i_VIAJE_FACTU[i].AUGDT.ToString("d");

                    _Certificados.Add(_certi);

                }

                ((IClientChannel)channel).Close();
                anvChannelCertificados.Close();

            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: certificates mapped so far are returned.
                anvChannelCertificados.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                anvChannelCertificados.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                anvChannelCertificados.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            catch (CommunicationException e)
            {
                // Communication errors are swallowed, so the caller gets a partial or empty list.
                anvChannelCertificados.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                anvChannelCertificados.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            Log.Write(metodo, _Certificados.ToString(), Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);
            return _Certificados;
        }

        /// <summary>
        /// Always throws NotSupportedException; it makes no service call and writes no log entry.
        /// </summary>
        List<TransitosNoFacDto> IGetGARMETRO.GetPatenteInfractora(string pRut)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns "SI" when the infractor service reports any transit table for the plate, "NO"
        /// when both tables are null, and an empty string when no answer was obtained.
        /// </summary>
        string IGetGARMETRO.GetTransitos(string pPatente)
        {
            string metodo = "[GetTransitos]";
            ZRFC_INFORMACION_INFRACTOR _zRFC_INFORMACION_INFRACTOR = new ZRFC_INFORMACION_INFRACTOR("", pPatente);
            // Stays empty when the endpoint key is missing or empty, or when an error is
            // swallowed.
            string res = string.Empty;
            try
            {
                if (ConfigurationManager.AppSettings[endPointInfractor] != null && !ConfigurationManager.AppSettings[endPointInfractor].Equals(string.Empty))
                {
                    string cEndPoint = ConfigurationManager.AppSettings[endPointInfractor];
                    int internalMaxReceivedMessageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int internalMaxBufferSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    int internalTimeOut = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings[TimeOut].ToString());

                    garmetroEndpoint = new EndpointAddress(cEndPoint);
                    garmetroBinding = new BasicHttpBinding
                    {
                        MaxReceivedMessageSize = internalMaxReceivedMessageSize,
                        MaxBufferSize = internalMaxBufferSize,
                        SendTimeout = TimeSpan.FromSeconds(internalTimeOut)
                    };
                    garmetroChannelInfractor = new ChannelFactory<SVC_GARMETRO_3.ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    SVC_GARMETRO_3.ConsultaInfoTagWS infractorGARMETRO = garmetroChannelInfractor.CreateChannel();
                    responseConsultaInfractorDTO[] transitos = infractorGARMETRO.ZRFC_INFORMACION_INFRACTOR(_zRFC_INFORMACION_INFRACTOR).@return;

                    // Only two nulls give "NO"; an empty array counts as present, so an empty
                    // billed table with a null unbilled table gives "SI".
                    if ((transitos[0].tablaTransitosFact == null) && (transitos[0].tablaTransitosNoFact == null))
                        res = "NO";
                    else
                    {
                        res = "SI";
                    }
                    ((IClientChannel)infractorGARMETRO).Close();
                    garmetroChannelInfractor.Close();
                }
                
            }
            catch (EndpointNotFoundException e)
            {
                // Swallowed: the method returns res unchanged, usually the empty string.
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (ServerTooBusyException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (TimeoutException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            catch (CommunicationException e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
            }
            catch (Exception e)
            {
                garmetroChannelInfractor.Abort();
                Log.Write(metodo, e.StackTrace.ToString(), Evento.Error);
                throw;
            }
            // The result is logged on every path that reaches the end of the method, including an
            // empty one.
            Log.Write(metodo, res, Evento.Information);
            Log.Write(metodo, "Fin de la clase -- " + metodo, Evento.Information);
            return res;
        }



    }


}
