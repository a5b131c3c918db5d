/*
 * Declares the WCF client side of the infractor trips SOAP service. Its single operation sends a
 * RUT and a plate in one wrapped message and receives an array of responseConsultaInfractorDTO.
 * Each entry holds three tables: billed trips, non-billed trips and trip detail. The interface
 * shares the name ConsultaInfoTagWS with the TAG service's contract, and
 * responseTablaDetalleTransitoDTO shares a class name too. Only the C# namespace tells them apart,
 * so code using both needs an alias.
 */
namespace GARMETRO.Autoconsulta.core.SVC_GARMETRO_3 {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    
    
    /// <summary>
    /// Only the ConfigurationName prefix and the XML namespace differ from the TAG service's
    /// contract of the same name.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ConsultaInfractor.example/", ConfigurationName="SVC_GARMETRO_3.ConsultaInfoTagWS")]
    public interface ConsultaInfoTagWS {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ConsultaInfractor.example/ZRFC_INFORMACION_INFRACTOR", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ZRFC_INFORMACION_INFRACTORResponse ZRFC_INFORMACION_INFRACTOR(ZRFC_INFORMACION_INFRACTOR request);
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZRFC_INFORMACION_INFRACTOR", WrapperNamespace="http://ConsultaInfractor.example/", IsWrapped=true)]
    public partial class ZRFC_INFORMACION_INFRACTOR {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ConsultaInfractor.example/", Order=0)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string rut;
        
        /// <summary>
        /// Order 1 writes patente after rut inside the wrapper. A null string field is left out of
        /// the message rather than sent empty.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ConsultaInfractor.example/", Order=1)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string patente;
        
        public ZRFC_INFORMACION_INFRACTOR() {
        }
        
        public ZRFC_INFORMACION_INFRACTOR(string rut, string patente) {
            this.rut = rut;
            this.patente = patente;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZRFC_INFORMACION_INFRACTORResponse", WrapperNamespace="http://ConsultaInfractor.example/", IsWrapped=true)]
    public partial class ZRFC_INFORMACION_INFRACTORResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ConsultaInfractor.example/", Order=0)]
        [XmlElementAttribute("return", Form=XmlSchemaForm.Unqualified)]
        public responseConsultaInfractorDTO[] @return;
        
        public ZRFC_INFORMACION_INFRACTORResponse() {
        }
        
        public ZRFC_INFORMACION_INFRACTORResponse(responseConsultaInfractorDTO[] @return) {
            this.@return = @return;
        }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaInfractor.example/")]
    public partial class responseConsultaInfractorDTO {
        /// <summary>
        /// Each table row arrives as a repeated sibling element, as in the TAG service's reply.
        /// </summary>
        [XmlElementAttribute("tablaTransitosFact", Form=XmlSchemaForm.Unqualified, Order=0)] public responseTablaTransitosFacturadosDTO[] tablaTransitosFact { get; set; }
        [XmlElementAttribute("tablaTransitosNoFact", Form=XmlSchemaForm.Unqualified, Order=1)] public responseTablaTransitosNoFacturadosDTO[] tablaTransitosNoFact { get; set; }
        [XmlElementAttribute("tablaDetalleTransito", Form=XmlSchemaForm.Unqualified, Order=2)] public responseTablaDetalleTransitoDTO[] tablaDetalleTransito { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaInfractor.example/")]
    public partial class responseTablaTransitosFacturadosDTO {
        /// <summary>
        /// totalBoleta and pagada are strings, so amounts and the paid flag come as text.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string numeroBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string totalBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string fechaVencimiento { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string pagada { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaInfractor.example/")]
    public partial class responseTablaTransitosNoFacturadosDTO {
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string concesionariaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string fechaTransito { get; set; }
        /// <summary>
        /// Both dates are strings, so the service's date format is kept as sent.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string fechaPlazoCompra { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaInfractor.example/")]
    public partial class responseTablaDetalleTransitoDTO {
        /// <summary>
        /// This class has six fields and lacks sentidoTransito, tipoDia, tarifaTransito and
        /// valorTransito, unlike the class of the same name under SVC_GARMETRO_1_2. The two are
        /// distinct types and neither can stand in for the other.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string numeroBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string patenteTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string fechaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string horaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=4)] public string porticoTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=5)] public string concesionariaTransito { get; set; }
    }
}
