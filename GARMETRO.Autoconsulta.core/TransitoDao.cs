/*
 * Turns the infractor service's reply for one plate into invoice rows for display, each carrying
 * the passage rows that belong to it. GetDetalleTransitoFacturados reads the endpoint and both
 * size limits from appSettings and builds a fresh channel factory. It sends one request with an
 * empty first argument and the plate, then works only on the first element of the reply array.
 * Invoice rows become TransitosFacturadosDto objects, and detail rows are attached to the invoice
 * whose number they match once leading zeros are removed.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Configuration;
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_3;

namespace GARMETRO.Autoconsulta.core
{
    /// <summary>
    /// Queries invoiced passages by licence plate through the infractor SOAP service. The endpoint
    /// and size limits come from appSettings. Each instance has its own binding, endpoint and
    /// factory, and a service failure is rethrown to the caller.
    /// </summary>
    public class TransitoDao : ITransitoDao
    {
        public BasicHttpBinding garmetroBinding = null;
        public EndpointAddress garmetroEndpoint = null;
        /// <summary>
        /// Reassigned on each call that reaches the service; the catches abort the current call's
        /// factory through it.
        /// </summary>
        public ChannelFactory<ConsultaInfoTagWS> garmetroChannelInfractor = null;

        private static string endPointConsultaInfractor = "GARMETRO.SVC.ConsultaInfractor";
        private static string MaxReceivedMessageSize = "GARMETRO.SVC.MaxReceivedMessageSize";
        private static string MaxBufferSize = "GARMETRO.SVC.MaxBufferSize";

        List<DetalleTransitoDto> ITransitoDao.GetDetalleTransitoNoFacturados(string pPatente)
        {
            ZRFC_INFORMACION_INFRACTOR request = new ZRFC_INFORMACION_INFRACTOR("", pPatente);
            List<DetalleTransitoDto> lDetalleTransito = new List<DetalleTransitoDto>();




            return lDetalleTransito;


        }

        List<TransitosFacturadosDto> ITransitoDao.GetDetalleTransitoFacturados(string pPatente)
        {
            ZRFC_INFORMACION_INFRACTOR request = new ZRFC_INFORMACION_INFRACTOR("", pPatente);
            List<TransitosFacturadosDto> lTransitos = new List<TransitosFacturadosDto>();



            try
            {
                // If no endpoint is configured, or it is empty, the service is not called and the
                // method returns an empty list, not null.
                if (ConfigurationManager.AppSettings[endPointConsultaInfractor] != null && !ConfigurationManager.AppSettings[endPointConsultaInfractor].Equals(string.Empty))
                {
                    string uri = ConfigurationManager.AppSettings[endPointConsultaInfractor];
                    // Both size keys must exist and hold integers once the endpoint key is set.
                    // Otherwise ToString or Convert.ToInt32 throws before any channel exists.
                    int _MaxReceivedMessageSize = Convert.ToInt32(ConfigurationManager.AppSettings[MaxReceivedMessageSize].ToString());
                    int _MaxBufferSize = Convert.ToInt32(ConfigurationManager.AppSettings[MaxBufferSize].ToString());
                    garmetroEndpoint = new EndpointAddress(uri);
                    // In the default buffered transfer mode, BasicHttpBinding needs the two
                    // configured values to be equal, or the channel cannot be created.
                    garmetroBinding = new BasicHttpBinding()
                    {
                        MaxReceivedMessageSize = _MaxReceivedMessageSize,
                        MaxBufferSize = _MaxBufferSize
                    };

                    garmetroChannelInfractor = new ChannelFactory<ConsultaInfoTagWS>(garmetroBinding, garmetroEndpoint);
                    ConsultaInfoTagWS garmetroClientInfractor = garmetroChannelInfractor.CreateChannel();

                    responseConsultaInfractorDTO[] response = garmetroClientInfractor.ZRFC_INFORMACION_INFRACTOR(request).@return;

                    // A reply with no invoice table yields null, which callers must tell apart
                    // from the empty list returned when no endpoint is configured.
                    if (response[0].tablaTransitosFact == null)
                    {
                        garmetroChannelInfractor.Close();
                        return null;
                    }
                    else
                    {
                        responseTablaTransitosFacturadosDTO[] transitoFacturado = response[0].tablaTransitosFact;
                        responseTablaDetalleTransitoDTO[] detalleTransito = response[0].tablaDetalleTransito;

                        for (int i = 0; i < response[0].tablaTransitosFact.Length; i++)
                        {
                            TransitosFacturadosDto transitoDto = new TransitosFacturadosDto();
                            // Parsing through double drops leading zeros, so "000123" becomes
                            // "123". This matches the TrimStart('0') on the detail rows below. Large
                            // numbers may format in E notation.
                            transitoDto._numeroBoleta = Convert.ToString(double.Parse(transitoFacturado[i].numeroBoleta.ToString()));
                            // N0 rounds to whole units and uses the current culture's group
                            // separator, so "15000" becomes "15,000" under en-US.
                            transitoDto._totalBoleta = string.Format("{0:N0}", double.Parse(transitoFacturado[i].totalBoleta.ToString()));

                            string fechaVencimiento = transitoFacturado[i].fechaVencimiento;

                            // A due date that parses to zero, such as "00000000", is shown as
                            // "Error de Fecha". Any other value goes through ConvertirFecha and is
                            // formatted with "d". A passage date below follows the same rule.
                            if (double.Parse(fechaVencimiento) == 0)
                            {
                                transitoDto._fechaVencimiento = "Error de Fecha";
                            }
                            else
                            {
                                UtilsCore core = new UtilsCore();
                                DateTime d = core.ConvertirFecha(transitoFacturado[i].fechaVencimiento);
                                transitoDto._fechaVencimiento = d.ToString("d");
                            }

                            transitoDto._estado = transitoFacturado[i].pagada.ToString();



                            // Without a detail table, detalleTransito stays null on every invoice
                            // rather than becoming an empty list.
                            if (detalleTransito != null)
                            {

                                List<DetalleTransitoDto> listaDetalleTransitoDto = new List<DetalleTransitoDto>();

                                // Scans every detail row for each invoice, so the work grows with
                                // invoices times detail rows. Detail rows that match no invoice
                                // are dropped.
                                for (int j = 0; j < detalleTransito.Length; j++)
                                {
                                    DetalleTransitoDto detalleTransitoDto = new DetalleTransitoDto();
                                    // Only leading zeros are trimmed, so a detail number of "000"
                                    // becomes "" and never matches a header, whose zero parses to
                                    // "0". A null detail number is treated as "" in the same way.
                                    if (transitoDto._numeroBoleta == (detalleTransito[j].numeroBoleta ?? "").TrimStart('0'))
                                    {
                                        detalleTransitoDto.concesionariaTransito = detalleTransito[j].concesionariaTransito;

                                        string fechaTransito = detalleTransito[j].fechaTransito;

                                        if (double.Parse(fechaTransito) == 0)
                                        {
                                            detalleTransitoDto.fechaTransito = "Error de Fecha";
                                        }
                                        else
                                        {
                                            // fechaTransito is yyyyMMdd. For example, "20240315"
                                            // becomes "15/03/2024", read day first whatever the
                                            // current culture.
                                            DateTime dt = new UtilsCore().ConvertirFecha(fechaTransito);
                                            detalleTransitoDto.fechaTransito = dt.ToString("d");
                                        }


                                        string horaTransito = detalleTransito[j].horaTransito;
                                        // The first six characters are read as hour, minute and
                                        // second pairs, so "143005" becomes "14:30:05". A shorter
                                        // string leaves the property null, and any characters
                                        // after the sixth are ignored.
                                        if (horaTransito.Length >= 6)
                                        {
                                            string hora = horaTransito.Substring(0, 2);
                                            string minutos = horaTransito.Substring(2, 2);
                                            string segundos = horaTransito.Substring(4, 2);

                                            detalleTransitoDto.horaTransito = string.Format("{0}:{1}:{2}", hora, minutos, segundos);
                                        }
                                        // The detail row keeps its invoice number with the
                                        // original leading zeros, unlike the trimmed header number
                                        // it was matched against.
                                        detalleTransitoDto.numeroBoleta = detalleTransito[j].numeroBoleta;
                                        detalleTransitoDto.patenteTransito = detalleTransito[j].patenteTransito;
                                        detalleTransitoDto.porticoTransito = detalleTransito[j].porticoTransito;
                                        listaDetalleTransitoDto.Add(detalleTransitoDto);
                                    }

                                }
                                // Assigned even when no detail row matched, so an invoice can
                                // carry an empty list here.
                                transitoDto.detalleTransito = listaDetalleTransitoDto;
                            }

                            lTransitos.Add(transitoDto);
                        }
                    }

                    ((IClientChannel)garmetroClientInfractor).Close();
                    garmetroChannelInfractor.Close();
                }
            }
            catch (EndpointNotFoundException enfe)
            {
                // Abort tears the factory down at once, without the graceful close that could
                // itself fail after a communication error. The exception is then rethrown
                // unchanged.
                garmetroChannelInfractor.Abort();
                Console.WriteLine(enfe.StackTrace.ToString());
                throw;
            }
            catch (ServerTooBusyException stbe)
            {
                garmetroChannelInfractor.Abort();
                Console.WriteLine(stbe.StackTrace.ToString());
                throw;
            }
            catch (TimeoutException te)
            {
                garmetroChannelInfractor.Abort();
                Console.WriteLine(te.StackTrace.ToString());
                throw;
            }
            catch (CommunicationException ce)
            {
                // EndpointNotFoundException and ServerTooBusyException derive from
                // CommunicationException, so their catches must stay before this one. Only these
                // four types are caught, so any other exception, such as a FormatException from
                // double.Parse, propagates directly.
                garmetroChannelInfractor.Abort();
                Console.WriteLine(ce.StackTrace.ToString());
                throw;
            }

            // Reached when the service answered with an invoice table, or when no endpoint is
            // configured.
            return lTransitos;
        }








    }
}
