namespace GARMETRO.Autoconsulta.core.SVN_GARMETRO_4 {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Certificados.example/")]
    public partial class outZcertificado : object, System.ComponentModel.INotifyPropertyChanged {
        
        private typeZinViajeFactu[] i_VIAJE_FACTUField;
        
        private string mENSAJEField;
        
        private string rESULTADOField;
        
        private string statusField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("i_VIAJE_FACTU", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0, IsNullable=true)]
        public typeZinViajeFactu[] i_VIAJE_FACTU {
            get {
                return this.i_VIAJE_FACTUField;
            }
            set {
                this.i_VIAJE_FACTUField = value;
                this.RaisePropertyChanged("i_VIAJE_FACTU");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string MENSAJE {
            get {
                return this.mENSAJEField;
            }
            set {
                this.mENSAJEField = value;
                this.RaisePropertyChanged("MENSAJE");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string RESULTADO {
            get {
                return this.rESULTADOField;
            }
            set {
                this.rESULTADOField = value;
                this.RaisePropertyChanged("RESULTADO");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("status");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Certificados.example/")]
    public partial class typeZinViajeFactu : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime aUGDTField;
        
        private bool aUGDTFieldSpecified;
        
        private string xBLNRField;
        
        private string zF_PTField;
        
        private string zPATENTEField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public System.DateTime AUGDT {
            get {
                return this.aUGDTField;
            }
            set {
                this.aUGDTField = value;
                this.RaisePropertyChanged("AUGDT");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AUGDTSpecified {
            get {
                return this.aUGDTFieldSpecified;
            }
            set {
                this.aUGDTFieldSpecified = value;
                this.RaisePropertyChanged("AUGDTSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string XBLNR {
            get {
                return this.xBLNRField;
            }
            set {
                this.xBLNRField = value;
                this.RaisePropertyChanged("XBLNR");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string ZF_PT {
            get {
                return this.zF_PTField;
            }
            set {
                this.zF_PTField = value;
                this.RaisePropertyChanged("ZF_PT");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string ZPATENTE {
            get {
                return this.zPATENTEField;
            }
            set {
                this.zPATENTEField = value;
                this.RaisePropertyChanged("ZPATENTE");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace GARMETRO.Autoconsulta.core.SVN_GARMETRO_4 {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://Certificados.example/", ConfigurationName="SVN_GARMETRO_4.ZWSAVN_Certificados1")]
    public interface ZWSAVN_Certificados1 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Certificados.example/ZCERTIFICADO", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ZCERTIFICADOResponse ZCERTIFICADO(ZCERTIFICADO request);
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZCERTIFICADO", WrapperNamespace="http://Certificados.example/", IsWrapped=true)]
    public partial class ZCERTIFICADO {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Certificados.example/", Order=0)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string I_CONCES;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Certificados.example/", Order=1)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string I_PATENTE;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Certificados.example/", Order=2)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string I_RUT;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Certificados.example/", Order=3)]
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string I_VIAJES_INFRACTORES;
    }
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="ZCERTIFICADOResponse", WrapperNamespace="http://Certificados.example/", IsWrapped=true)]
    public partial class ZCERTIFICADOResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Certificados.example/", Order=0)]
        [XmlElementAttribute("return", Form=XmlSchemaForm.Unqualified)]
        public outZcertificado @return;
        
        public ZCERTIFICADOResponse() {
        }
        
        public ZCERTIFICADOResponse(outZcertificado @return) {
            this.@return = @return;
        }
    }
}
