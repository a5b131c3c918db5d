/*
 * Carries one message record as a WCF data contract: an integer id, a type, text, a module and an
 * integer state. The five [DataMember] properties are serialized under their own names, while the
 * private fields behind them are not. Until they are set, the two ints read 0 and the strings read
 * null.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace GARMETRO.Autoconsulta.core
{
    [DataContract]
    public class MensajeDto
    {
        private int _menID;
        private string _menTipo;
        private string _menTexto;
        private string _menModulo;
        private int _menEstado;

        [DataMember]
        public int MenID
        {
            get { return _menID; }
            set { _menID = value; }
        }
        [DataMember]
        public string MenTipo
        {
            get { return _menTipo; }
            set { _menTipo = value; }
        }
        [DataMember]
        public string MenTexto
        {
            get { return _menTexto; }
            set { _menTexto = value; }
        }
        [DataMember]
        public string MenModulo
        {
            get { return _menModulo; }
            set { _menModulo = value; }
        }
        [DataMember]
        public int MenEstado
        {
            get { return _menEstado; }
            set { _menEstado = value; }
        }

    }
}
