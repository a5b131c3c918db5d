/*
 * Declares the WCF client side of the TAG information SOAP service. Its single operation,
 * ZRFC_INFORMACION_TAG, sends a wrapped message holding one RUT and receives a wrapped array of
 * responseConsultaInfoTagDTO. Each entry carries the customer's status, name and email plus four
 * nested tables: contract accounts, latest bills, plates and trip detail. The messages use
 * XmlSerializer, so the XmlElement attributes below define the wire format. Every leaf value is a
 * string, so callers parse amounts and dates themselves.
 */
namespace GARMETRO.Autoconsulta.core.SVC_GARMETRO_1_2 {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    
    
    /// <summary>
    /// ConfigurationName is the name a client endpoint in the configuration file must give as its
    /// contract to bind to this interface; Namespace is the XML namespace of the SOAP messages.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ConsultaTag.example/", ConfigurationName="SVC_GARMETRO_1_2.ConsultaInfoTagWS")]
    public interface ConsultaInfoTagWS {
        
        /// <summary>
        /// Action must match the SOAPAction the server expects, and ReplyAction "*" accepts a reply
        /// with any action. XmlSerializerFormat makes WCF serialize with XmlSerializer instead of
        /// DataContractSerializer, and SupportFaults lets SOAP faults be read with it too.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://ConsultaTag.example/ZRFC_INFORMACION_TAG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ZRFC_INFORMACION_TAGResponse ZRFC_INFORMACION_TAG(ZRFC_INFORMACION_TAG request);
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZRFC_INFORMACION_TAG", WrapperNamespace="http://ConsultaTag.example/", IsWrapped=true)]
    public partial class ZRFC_INFORMACION_TAG {
        
        /// <summary>
        /// With IsWrapped the body is a ZRFC_INFORMACION_TAG element holding a single rut child;
        /// Unqualified writes that child without a namespace prefix.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ConsultaTag.example/", Order=0)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string rut;
        
        /// <summary>
        /// The parameterless constructor lets the serializer create the message before filling its
        /// fields.
        /// </summary>
        public ZRFC_INFORMACION_TAG() {
        }
        
        public ZRFC_INFORMACION_TAG(string rut) {
            this.rut = rut;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZRFC_INFORMACION_TAGResponse", WrapperNamespace="http://ConsultaTag.example/", IsWrapped=true)]
    public partial class ZRFC_INFORMACION_TAGResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ConsultaTag.example/", Order=0)]
        [XmlElementAttribute("return", Form=XmlSchemaForm.Unqualified)]
        public responseConsultaInfoTagDTO[] @return;
        
        public ZRFC_INFORMACION_TAGResponse() {
        }
        
        public ZRFC_INFORMACION_TAGResponse(responseConsultaInfoTagDTO[] @return) {
            this.@return = @return;
        }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaTag.example/")]
    public partial class responseConsultaInfoTagDTO {
        /// <summary>
        /// Order fixes the sequence in which child elements are written. XmlSerializer rejects a
        /// class where only some serialized members carry an Order, so a field added here needs one
        /// too.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string rut { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string status { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string messageStatus { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string nombreCliente { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=4)] public string email { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=5)] public string empresaJudicial { get; set; }
        /// <summary>
        /// Each table row is a sibling element named after its table, with no enclosing list
        /// element; for example, two tablaPatentes elements become an array of length 2.
        /// </summary>
        [XmlElementAttribute("tablaCuentaContrato", Form=XmlSchemaForm.Unqualified, Order=6)] public responseTablaCuentaContratoDTO[] tablaCuentaContrato { get; set; }
        [XmlElementAttribute("tablaUltimasBoletas", Form=XmlSchemaForm.Unqualified, Order=7)] public responseTablaUltimasBoletasDTO[] tablaUltimasBoletas { get; set; }
        [XmlElementAttribute("tablaPatentes", Form=XmlSchemaForm.Unqualified, Order=8)] public responseTablaPatentesDTO[] tablaPatentes { get; set; }
        [XmlElementAttribute("tablaDetalleTransito", Form=XmlSchemaForm.Unqualified, Order=9)] public responseTablaDetalleTransitoDTO[] tablaDetalleTransito { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaTag.example/")]
    public partial class responseTablaCuentaContratoDTO {
        /// <summary>
        /// saldoCuenta, fechaVencimiento and the flag inhabilitada are strings, not numbers, dates
        /// or bools, so their format is whatever the service sends and must be parsed before use.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string cuentaContrato { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string tipoCuenta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string inhabilitada { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string numeroUltimaBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=4)] public string saldoCuenta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=5)] public string fechaVencimiento { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=6)] public string numeroDocumentoPago { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaTag.example/")]
    public partial class responseTablaUltimasBoletasDTO {
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string cuentaContrato { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string numeroBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string totalBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string fechaVencimiento { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=4)] public string pagada { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=5)] public string linkPdf { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaTag.example/")]
    public partial class responseTablaPatentesDTO {
        /// <summary>
        /// The account appears here as numeroCuentaContrato, whereas the accounts and bills tables
        /// name it cuentaContrato.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string numeroCuentaContrato { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string patente { get; set; }
    }
    
    [XmlTypeAttribute(Namespace="http://ConsultaTag.example/")]
    public partial class responseTablaDetalleTransitoDTO {
        /// <summary>
        /// This row carries numeroBoleta under the same name as the bills table, alongside ten text
        /// fields for the trip's plate, time, direction, gantry and amounts.
        /// </summary>
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=0)] public string numeroBoleta { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=1)] public string patenteTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=2)] public string fechaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=3)] public string horaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=4)] public string sentidoTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=5)] public string porticoTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=6)] public string tipoDia { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=7)] public string concesionariaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=8)] public string tarifaTransito { get; set; }
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified, Order=9)] public string valorTransito { get; set; }
    }
}
