namespace CalnoLor.WebServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://updates.example/", ConfigurationName="WebServiceReference.ServicesSoap")]
    internal interface ServicesSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://updates.example/CheckUpdate", ReplyAction="*")]
        CheckUpdateResponse CheckUpdate(CheckUpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://updates.example/CheckUpdate", ReplyAction="*")]
        System.IAsyncResult BeginCheckUpdate(CheckUpdateRequest request, System.AsyncCallback callback, object asyncState);
        
        CheckUpdateResponse EndCheckUpdate(System.IAsyncResult result);
    }
}
