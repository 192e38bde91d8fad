namespace CalnoLor.WebServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class ServicesSoapClient : System.ServiceModel.ClientBase<CalnoLor.WebServiceReference.ServicesSoap>, CalnoLor.WebServiceReference.ServicesSoap {
        private BeginOperationDelegate onBeginCheckUpdateDelegate;

        private EndOperationDelegate onEndCheckUpdateDelegate;

        private System.Threading.SendOrPostCallback onCheckUpdateCompletedDelegate;
        
        public ServicesSoapClient() {
        }
        
        public ServicesSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServicesSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicesSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicesSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<CheckUpdateCompletedEventArgs> CheckUpdateCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CalnoLor.WebServiceReference.CheckUpdateResponse CalnoLor.WebServiceReference.ServicesSoap.CheckUpdate(CalnoLor.WebServiceReference.CheckUpdateRequest request) {
            return base.Channel.CheckUpdate(request);
        }
        
        public CalnoLor.WebServiceReference.UpdateResult CheckUpdate(System.Guid id, string currentVersion) {
            CalnoLor.WebServiceReference.CheckUpdateRequest inValue = new CalnoLor.WebServiceReference.CheckUpdateRequest();
            inValue.Body = new CalnoLor.WebServiceReference.CheckUpdateRequestBody();
            inValue.Body.id = id;
            inValue.Body.currentVersion = currentVersion;
            CalnoLor.WebServiceReference.CheckUpdateResponse retVal = ((CalnoLor.WebServiceReference.ServicesSoap)(this)).CheckUpdate(inValue);
            return retVal.Body.CheckUpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult CalnoLor.WebServiceReference.ServicesSoap.BeginCheckUpdate(CalnoLor.WebServiceReference.CheckUpdateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckUpdate(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckUpdate(System.Guid id, string currentVersion, System.AsyncCallback callback, object asyncState) {
            CalnoLor.WebServiceReference.CheckUpdateRequest inValue = new CalnoLor.WebServiceReference.CheckUpdateRequest();
            inValue.Body = new CalnoLor.WebServiceReference.CheckUpdateRequestBody();
            inValue.Body.id = id;
            inValue.Body.currentVersion = currentVersion;
            return ((CalnoLor.WebServiceReference.ServicesSoap)(this)).BeginCheckUpdate(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CalnoLor.WebServiceReference.CheckUpdateResponse CalnoLor.WebServiceReference.ServicesSoap.EndCheckUpdate(System.IAsyncResult result) {
            return base.Channel.EndCheckUpdate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public CalnoLor.WebServiceReference.UpdateResult EndCheckUpdate(System.IAsyncResult result) {
            CalnoLor.WebServiceReference.CheckUpdateResponse retVal = ((CalnoLor.WebServiceReference.ServicesSoap)(this)).EndCheckUpdate(result);
            return retVal.Body.CheckUpdateResult;
        }
        
        private System.IAsyncResult OnBeginCheckUpdate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Guid id = ((System.Guid)(inValues[0]));
            string currentVersion = ((string)(inValues[1]));
            return this.BeginCheckUpdate(id, currentVersion, callback, asyncState);
        }
        
        private object[] OnEndCheckUpdate(System.IAsyncResult result) {
            CalnoLor.WebServiceReference.UpdateResult retVal = this.EndCheckUpdate(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckUpdateCompleted(object state) {
            if ((this.CheckUpdateCompleted != null)) {
                System.ServiceModel.ClientBase<CalnoLor.WebServiceReference.ServicesSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<CalnoLor.WebServiceReference.ServicesSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckUpdateCompleted(this, new CheckUpdateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckUpdateAsync(System.Guid id, string currentVersion) {
            this.CheckUpdateAsync(id, currentVersion, null);
        }
        
        public void CheckUpdateAsync(System.Guid id, string currentVersion, object userState) {
            if ((this.onBeginCheckUpdateDelegate == null)) {
                this.onBeginCheckUpdateDelegate = new BeginOperationDelegate(this.OnBeginCheckUpdate);
            }
            if ((this.onEndCheckUpdateDelegate == null)) {
                this.onEndCheckUpdateDelegate = new EndOperationDelegate(this.OnEndCheckUpdate);
            }
            if ((this.onCheckUpdateCompletedDelegate == null)) {
                this.onCheckUpdateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckUpdateCompleted);
            }
            base.InvokeAsync(this.onBeginCheckUpdateDelegate, new object[] {
                        id,
                        currentVersion}, this.onEndCheckUpdateDelegate, this.onCheckUpdateCompletedDelegate, userState);
        }
    }
}
