namespace CalnoLor.WebServiceReference {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateResult", Namespace="http://updates.example/")]
    [System.SerializableAttribute()]
    public partial class UpdateResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool UpdateAvailableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NewVersionInfoField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool UpdateAvailable {
            get {
                return this.UpdateAvailableField;
            }
            set {
                if ((this.UpdateAvailableField.Equals(value) != true)) {
                    this.UpdateAvailableField = value;
                    this.RaisePropertyChanged("UpdateAvailable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string NewVersionInfo {
            get {
                return this.NewVersionInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.NewVersionInfoField, value) != true)) {
                    this.NewVersionInfoField = value;
                    this.RaisePropertyChanged("NewVersionInfo");
                }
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckUpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckUpdate", Namespace="http://updates.example/", Order=0)]
        public CalnoLor.WebServiceReference.CheckUpdateRequestBody Body;
        
        public CheckUpdateRequest() {
        }
        
        public CheckUpdateRequest(CalnoLor.WebServiceReference.CheckUpdateRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://updates.example/")]
    public partial class CheckUpdateRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid id;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string currentVersion;
        
        public CheckUpdateRequestBody() {
        }
        
        public CheckUpdateRequestBody(System.Guid id, string currentVersion) {
            this.id = id;
            this.currentVersion = currentVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckUpdateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckUpdateResponse", Namespace="http://updates.example/", Order=0)]
        public CalnoLor.WebServiceReference.CheckUpdateResponseBody Body;
        
        public CheckUpdateResponse() {
        }
        
        public CheckUpdateResponse(CalnoLor.WebServiceReference.CheckUpdateResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://updates.example/")]
    public partial class CheckUpdateResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CalnoLor.WebServiceReference.UpdateResult CheckUpdateResult;
        
        public CheckUpdateResponseBody() {
        }
        
        public CheckUpdateResponseBody(CalnoLor.WebServiceReference.UpdateResult CheckUpdateResult) {
            this.CheckUpdateResult = CheckUpdateResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CheckUpdateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CheckUpdateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CalnoLor.WebServiceReference.UpdateResult Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((CalnoLor.WebServiceReference.UpdateResult)(this.results[0]));
            }
        }
    }
}
