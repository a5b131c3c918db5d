/*
 * Carries one client's record as a WCF data contract: an identifier, names, email and two further
 * text values. Each [DataMember] property reads and writes its own private field and is serialized
 * under the property's name, so renaming a property changes the wire format. The unmarked fields
 * themselves are not serialized. Nothing is validated, so any string, null included, is stored as
 * given.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GARMETRO.Autoconsulta.core
{
    [DataContract]
    public class ClienteDto
    {
        private string _clienteRut;
        private string _clienteNombres;
        private string _clienteEmail;       
        private string _clienteJudicial;
        private string _clienteVerificacion;
        
        [DataMember]
        public string CliRut
        {
            get { return _clienteRut; }
            set { _clienteRut = value; }
        }
        [DataMember]
        public string CliNombre {
            get { return _clienteNombres; }
            set { _clienteNombres = value; }
        }
        [DataMember]
        public string CliEmail
        {
            get { return _clienteEmail; }
            set { _clienteEmail = value; }
        }
              
        [DataMember]
        public string CliJudicial
        {
            get { return _clienteJudicial; }
            set { _clienteJudicial = value; }
        }
        [DataMember]
        public string CliVerificacion
        {
            get { return _clienteVerificacion; }
            set { _clienteVerificacion = value; }
        }

    }
}
