/*
 * STAND-IN for the operator's back-office SOAP services, which are not to be had here: the TAG
 * information service, the infractor trips service and the certificates service. It hosts the
 * core's own three service contracts with WCF over BasicHttpBinding, at the addresses that the
 * API's App.config names, and answers from a data file: customers by RUT, trips by plate,
 * certificates by RUT and plate.
 * Usage: mono ServiciosBackOffice.exe <API's .exe.config> <datos.json>
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2;
using GARMETRO.Autoconsulta.core.SVC_GARMETRO_3;
using GARMETRO.Autoconsulta.core.SVN_GARMETRO_4;
using Newtonsoft.Json;
using ConsultaInfoTagWS = GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2.ConsultaInfoTagWS;
using ConsultaInfractorWS = GARMETRO.Autoconsulta.core.SVC_GARMETRO_3.ConsultaInfoTagWS;

namespace ServiciosBackOffice
{
    public class Datos
    {
        public List<responseConsultaInfoTagDTO> Clientes = new List<responseConsultaInfoTagDTO>();
        public Dictionary<string, responseConsultaInfractorDTO> Patentes = new Dictionary<string, responseConsultaInfractorDTO>();
        public List<Certificado> Certificados = new List<Certificado>();
    }

    public class Certificado
    {
        public string Rut;
        public string Patente;
        public outZcertificado Respuesta;
    }

    public class InformacionTag : ConsultaInfoTagWS
    {
        public ZRFC_INFORMACION_TAGResponse ZRFC_INFORMACION_TAG(ZRFC_INFORMACION_TAG request)
        {
            var cliente = Program.Datos.Clientes.FirstOrDefault(c => c.rut == request.rut)
                ?? new responseConsultaInfoTagDTO { rut = "NO-EXISTE", status = "NOK", messageStatus = "Cliente no existe" };
            return new ZRFC_INFORMACION_TAGResponse(new[] { cliente });
        }
    }

    public class Infractor : ConsultaInfractorWS
    {
        public ZRFC_INFORMACION_INFRACTORResponse ZRFC_INFORMACION_INFRACTOR(ZRFC_INFORMACION_INFRACTOR request)
        {
            responseConsultaInfractorDTO transitos;
            if (!Program.Datos.Patentes.TryGetValue((request.patente ?? "").ToUpper(), out transitos))
                transitos = new responseConsultaInfractorDTO();
            return new ZRFC_INFORMACION_INFRACTORResponse(new[] { transitos });
        }
    }

    public class Certificados : ZWSAVN_Certificados1
    {
        public ZCERTIFICADOResponse ZCERTIFICADO(ZCERTIFICADO request)
        {
            var certificado = Program.Datos.Certificados.FirstOrDefault(c => c.Rut == request.I_RUT && c.Patente == (request.I_PATENTE ?? "").ToUpper());
            return new ZCERTIFICADOResponse(certificado != null ? certificado.Respuesta
                : new outZcertificado { RESULTADO = "0", MENSAJE = "Sin certificados", status = "OK" });
        }
    }

    public static class Program
    {
        public static Datos Datos;

        public static void Main(string[] args)
        {
            var settings = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = args[0] }, ConfigurationUserLevel.None).AppSettings.Settings;
            Datos = JsonConvert.DeserializeObject<Datos>(File.ReadAllText(args[1]));
            Open(typeof(InformacionTag), typeof(ConsultaInfoTagWS), settings["GARMETRO.SVC.InformacionTAG"].Value);
            Open(typeof(Infractor), typeof(ConsultaInfractorWS), settings["GARMETRO.SVC.ConsultaInfractor"].Value);
            Open(typeof(Certificados), typeof(ZWSAVN_Certificados1), settings["GARMETRO.SVC.Certificado"].Value);
            Thread.Sleep(Timeout.Infinite);
        }

        static void Open(Type servicio, Type contrato, string direccion)
        {
            var host = new ServiceHost(servicio);
            host.AddServiceEndpoint(contrato, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, direccion);
            host.Open();
            Console.WriteLine(contrato.FullName + " en " + direccion);
        }
    }
}
