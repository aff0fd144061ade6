namespace pelretix.Apps.RemoveTimer.RemoveTimerServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="RemoveTimerServiceReference.IRemoveTimerService")]
    public interface IRemoveTimerService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/Nop", ReplyAction="http://tempuri.org/IRemoveTimerService/NopResponse")]
        void Nop();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/Nop", ReplyAction="http://tempuri.org/IRemoveTimerService/NopResponse")]
        System.Threading.Tasks.Task NopAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/RegisterTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/RegisterTimerResponse")]
        System.Xml.Linq.XElement RegisterTimer(string userId, string type, string device, string objectId, System.DateTime fireDateTime, bool activate, string option, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/RegisterTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/RegisterTimerResponse")]
        System.Threading.Tasks.Task<System.Xml.Linq.XElement> RegisterTimerAsync(string userId, string type, string device, string objectId, System.DateTime fireDateTime, bool activate, string option, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UnregisterTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/UnregisterTimerResponse")]
        void UnregisterTimer(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UnregisterTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/UnregisterTimerResponse")]
        System.Threading.Tasks.Task UnregisterTimerAsync(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimerResponse")]
        System.Xml.Linq.XElement GetTimer(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimerResponse")]
        System.Threading.Tasks.Task<System.Xml.Linq.XElement> GetTimerAsync(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimers", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimersResponse")]
        System.Xml.Linq.XElement[] GetTimers(string userId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimers", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimersResponse")]
        System.Threading.Tasks.Task<System.Xml.Linq.XElement[]> GetTimersAsync(string userId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/ActivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/ActivateTimerResponse")]
        void ActivateTimer(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/ActivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/ActivateTimerResponse")]
        System.Threading.Tasks.Task ActivateTimerAsync(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/DeactivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/DeactivateTimerResponse")]
        void DeactivateTimer(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/DeactivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/DeactivateTimerResponse")]
        System.Threading.Tasks.Task DeactivateTimerAsync(string timerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTime", ReplyAction="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTimeResponse")]
        void UpdateTimerDateTime(string timerId, System.DateTime fireDateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTime", ReplyAction="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTimeResponse")]
        System.Threading.Tasks.Task UpdateTimerDateTimeAsync(string timerId, System.DateTime fireDateTime);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RemoveTimerServiceClient : System.ServiceModel.ClientBase<IRemoveTimerService>, IRemoveTimerService {
        public RemoveTimerServiceClient() {
        }
        
        public RemoveTimerServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RemoveTimerServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RemoveTimerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RemoveTimerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Nop() {
            base.Channel.Nop();
        }
        
        public System.Threading.Tasks.Task NopAsync() {
            return base.Channel.NopAsync();
        }
        
        public System.Xml.Linq.XElement RegisterTimer(string userId, string type, string device, string objectId, System.DateTime fireDateTime, bool activate, string option, string accessKey) {
            return base.Channel.RegisterTimer(userId, type, device, objectId, fireDateTime, activate, option, accessKey);
        }
        
        public System.Threading.Tasks.Task<System.Xml.Linq.XElement> RegisterTimerAsync(string userId, string type, string device, string objectId, System.DateTime fireDateTime, bool activate, string option, string accessKey) {
            return base.Channel.RegisterTimerAsync(userId, type, device, objectId, fireDateTime, activate, option, accessKey);
        }
        
        public void UnregisterTimer(string timerId) {
            base.Channel.UnregisterTimer(timerId);
        }
        
        public System.Threading.Tasks.Task UnregisterTimerAsync(string timerId) {
            return base.Channel.UnregisterTimerAsync(timerId);
        }
        
        public System.Xml.Linq.XElement GetTimer(string timerId) {
            return base.Channel.GetTimer(timerId);
        }
        
        public System.Threading.Tasks.Task<System.Xml.Linq.XElement> GetTimerAsync(string timerId) {
            return base.Channel.GetTimerAsync(timerId);
        }
        
        public System.Xml.Linq.XElement[] GetTimers(string userId, string accessKey) {
            return base.Channel.GetTimers(userId, accessKey);
        }
        
        public System.Threading.Tasks.Task<System.Xml.Linq.XElement[]> GetTimersAsync(string userId, string accessKey) {
            return base.Channel.GetTimersAsync(userId, accessKey);
        }
        
        public void ActivateTimer(string timerId) {
            base.Channel.ActivateTimer(timerId);
        }
        
        public System.Threading.Tasks.Task ActivateTimerAsync(string timerId) {
            return base.Channel.ActivateTimerAsync(timerId);
        }
        
        public void DeactivateTimer(string timerId) {
            base.Channel.DeactivateTimer(timerId);
        }
        
        public System.Threading.Tasks.Task DeactivateTimerAsync(string timerId) {
            return base.Channel.DeactivateTimerAsync(timerId);
        }
        
        public void UpdateTimerDateTime(string timerId, System.DateTime fireDateTime) {
            base.Channel.UpdateTimerDateTime(timerId, fireDateTime);
        }
        
        public System.Threading.Tasks.Task UpdateTimerDateTimeAsync(string timerId, System.DateTime fireDateTime) {
            return base.Channel.UpdateTimerDateTimeAsync(timerId, fireDateTime);
        }
    }
}
