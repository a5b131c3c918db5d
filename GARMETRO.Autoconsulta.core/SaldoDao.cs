/*
 * Looks up a client's contract accounts by RUT through a SOAP service and turns each account row
 * into a display-ready SaldoDto. On each call, GetSaldo builds a fresh binding and channel factory
 * from the appSettings endpoint, sends one request and reads only the first element of the reply
 * array. It returns null when the service answers "NO-EXISTE" and an empty list when that element
 * has no account table. Otherwise it returns one SaldoDto per account row, in service order, and
 * on success it closes the channel and then the factory.
 */
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace GARMETRO.Autoconsulta.core
{
    public class SaldoDao : ISaldoDao
    {
        /// <summary>
        /// Each instance has its own binding, endpoint and factory, so concurrent calls, each on its
        /// own SaldoDao, do not share them.
        /// </summary>
        public BasicHttpBinding garmetroBinding = null;
        public EndpointAddress garmetroEndpoint = null;
        /// <summary>
        /// Reassigned on each GetSaldo call; the catches use it to abort the factory the current
        /// call created.
        /// </summary>
        public ChannelFactory<ConsultaInfoTagWS> garmetroChannelConsultaTAG = null;
        /// <summary>
        /// The appSettings key of the endpoint, the one GetGARMETRO reads too.
        /// </summary>
        private static string endPointConsultaTag = "GARMETRO.SVC.InformacionTAG";

        /// <summary>
        /// Metodo que recibe el rut del usuario y retorna el estado de cuenta contrato.
        /// </summary>
        /// <param name="strRut"></param>
        /// <returns></returns>
        List<SaldoDto> ISaldoDao.GetSaldo(string strRut)
        {
            string metodo = "[ISaldoDao.GetSaldo]";
            // The RUT goes into the request unchanged; no format or null check happens here.
            ZRFC_INFORMACION_TAG request = new ZRFC_INFORMACION_TAG(strRut);
            List<SaldoDto> lSaldoDtos = new List<SaldoDto>();


            try
            {
                Log.Write(metodo, "Inicio Método", Evento.Inicio, ServicioPago.Comandos.InstanciaServicio);

                // Both limits are raised to int.MaxValue so large account tables are not rejected.
                // In the default buffered transfer mode, BasicHttpBinding requires the two values
                // to be equal.
                garmetroBinding = new BasicHttpBinding()
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue
                };
                // The appSettings value must be an absolute URI for EndpointAddress to accept it.
                garmetroEndpoint = new EndpointAddress(ConfigurationManager.AppSettings[endPointConsultaTag]);
                garmetroChannelConsultaTAG = new ChannelFactory<ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                ConsultaInfoTagWS garmetroClientConsultaTAG = garmetroChannelConsultaTAG.CreateChannel();
                garmetroBinding.MaxReceivedMessageSize = int.MaxValue;




                responseConsultaInfoTagDTO[] response = garmetroClientConsultaTAG.ZRFC_INFORMACION_TAG(request).@return;



                // The service reports an unknown RUT through the text "NO-EXISTE" in the first
                // element's rut field, not through a fault. Callers therefore get null and must
                // tell it apart from an empty list.
                if (response[0].rut == "NO-EXISTE")
                {
                    garmetroChannelConsultaTAG.Close();
                    return null;
                }
                else
                {
                    if (response[0].tablaCuentaContrato != null)
                    {
                        Log.Write(metodo, response[0].ToString(), Evento.Response, ServicioPago.Comandos.InstanciaServicio);

                        for (int i = 0; i <= response[0].tablaCuentaContrato.Length - 1; i++)
                        {
                            responseTablaCuentaContratoDTO[] ctacontrato = response[0].tablaCuentaContrato;
                            SaldoDto saldoDto = new SaldoDto();
                            // Parsing to Int64 drops leading zeros, so "000123" becomes 123. A
                            // non-numeric account number throws FormatException, which the general
                            // catch logs and rethrows.
                            saldoDto._nroCliente = Int64.Parse(ctacontrato[i].cuentaContrato);

                            string _tipoCuenta = ctacontrato[i].tipoCuenta.ToUpper();
                            string _inhabilitada = ctacontrato[i].inhabilitada.ToUpper();

                            // Only "INFRACTORA" accounts show the type alone; any other type gets
                            // the inhabilitada value appended, so "tag" with "no" becomes "TAG -
                            // NO".
                            if (_tipoCuenta.ToString() == "INFRACTORA")
                                saldoDto._tipoCuenta = _tipoCuenta.ToUpper();
                            else
                            {
                                saldoDto._tipoCuenta = _tipoCuenta.ToUpper() + " - " + _inhabilitada.ToUpper();
                            }
                            saldoDto._nombreCliente = response[0].nombreCliente.ToUpper();
                            // N0 rounds to a whole number and inserts the current culture's group
                            // separator, so "1234567" becomes "1,234,567" under en-US.
                            saldoDto._saldoPendiente = string.Format("{0:N0}", double.Parse(response[0].tablaCuentaContrato[i].saldoCuenta.ToString()));

                            string fechaVencimiento = ctacontrato[i].fechaVencimiento.ToString();

                            // "00000000" is kept as that literal. Any other value goes through
                            // UtilsCore.ConvertirFecha and is shown in the current culture's short
                            // date pattern.
                            if (fechaVencimiento != "00000000")
                            {
                                UtilsCore core = new UtilsCore();
                                saldoDto._fechaVencimiento = core.ConvertirFecha(fechaVencimiento).ToString("d");
                            }
                            else
                            {
                                saldoDto._fechaVencimiento = fechaVencimiento;
                            }


                            // A null or empty invoice number becomes "0". Other numbers lose their
                            // leading zeros through Int64.Parse, so "0000789" becomes "789". The
                            // payment document number below follows the same rule.
                            if (response[0].tablaCuentaContrato[i].numeroUltimaBoleta == "" || response[0].tablaCuentaContrato[i].numeroUltimaBoleta == null)
                            {
                                saldoDto._numeroBoleta = "0";
                            }
                            else
                            {
                                saldoDto._numeroBoleta = Convert.ToString(Int64.Parse(ctacontrato[i].numeroUltimaBoleta));
                            }


                            string NumeroDocumentoPago = response[0].tablaCuentaContrato[i].numeroDocumentoPago;
                            if (NumeroDocumentoPago == null || NumeroDocumentoPago == "")
                            {
                                saldoDto._numeroDocumentoPago = "0";
                            }
                            else
                            {
                                saldoDto._numeroDocumentoPago = Convert.ToString(Int64.Parse(NumeroDocumentoPago));
                            }

                            lSaldoDtos.Add(saldoDto);
                        }
                    }

                }

                ((IClientChannel)garmetroClientConsultaTAG).Close();
                garmetroChannelConsultaTAG.Close();
            }
            catch (EndpointNotFoundException enfe)
            {
                // In the catches, garmetroChannelConsultaTAG is null if the failure happens before
                // the factory is created. Each failure is rethrown to the caller.
                garmetroChannelConsultaTAG.Abort();
                Console.WriteLine(enfe.StackTrace.ToString());
                Log.Write("[ISaldoDao.GetSaldo]", enfe.ToString(), Evento.Error, ServicioPago.Comandos.InstanciaServicio);
                throw;
            }
            catch (ServerTooBusyException stbe)
            {
                garmetroChannelConsultaTAG.Abort();
                Console.WriteLine(stbe.StackTrace.ToString());
                Log.Write("[ISaldoDao.GetSaldo]", stbe.ToString(), Evento.Error, ServicioPago.Comandos.InstanciaServicio);
                throw;
            }
            catch (TimeoutException te)
            {
                garmetroChannelConsultaTAG.Abort();
                Console.WriteLine(te.StackTrace.ToString());
                Log.Write("[ISaldoDao.GetSaldo]", te.ToString(), Evento.Error, ServicioPago.Comandos.InstanciaServicio);
                throw;
            }
            catch (CommunicationException ce)
            {
                // Catches communication failures not matched above. EndpointNotFoundException and
                // ServerTooBusyException derive from CommunicationException, so their catches must
                // stay before this one or C# rejects them.
                garmetroChannelConsultaTAG.Abort();
                Console.WriteLine(ce.StackTrace.ToString());
                Log.Write("[ISaldoDao.GetSaldo]", ce.ToString(), Evento.Error, ServicioPago.Comandos.InstanciaServicio);
                throw;
            }
            catch (Exception ex)
            {
                // Catches everything else, including parse errors from the row loop. Unlike the
                // catches above, it writes nothing to the console.
                garmetroChannelConsultaTAG.Abort();
                Log.Write("[ISaldoDao.GetSaldo]", ex.ToString(), Evento.Error, ServicioPago.Comandos.InstanciaServicio);
                throw;
            }

            return lSaldoDtos;
        }
    }
}
