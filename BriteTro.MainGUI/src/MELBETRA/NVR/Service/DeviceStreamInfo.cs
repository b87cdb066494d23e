namespace MELBETRA.NVR.Service {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceStreamInfo", Namespace="http://schemas.datacontract.org/2004/07/MELBETRA.NVR.Service")]
    [System.SerializableAttribute()]
    public partial class DeviceStreamInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DeviceIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MRLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MStreamingUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELBETRA.NVR.Service.StreamingStates StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long SysIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UStreamingUrlField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceId {
            get {
                return this.DeviceIdField;
            }
            set {
                this.DeviceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MRL {
            get {
                return this.MRLField;
            }
            set {
                this.MRLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MStreamingUrl {
            get {
                return this.MStreamingUrlField;
            }
            set {
                this.MStreamingUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELBETRA.NVR.Service.StreamingStates State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long SysId {
            get {
                return this.SysIdField;
            }
            set {
                this.SysIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UStreamingUrl {
            get {
                return this.UStreamingUrlField;
            }
            set {
                this.UStreamingUrlField = value;
            }
        }
    }
}
