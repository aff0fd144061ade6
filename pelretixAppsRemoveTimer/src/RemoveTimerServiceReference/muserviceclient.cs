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
        void UnregisterTimer(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UnregisterTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/UnregisterTimerResponse")]
        System.Threading.Tasks.Task UnregisterTimerAsync(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimerResponse")]
        System.Xml.Linq.XElement GetTimer(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimerResponse")]
        System.Threading.Tasks.Task<System.Xml.Linq.XElement> GetTimerAsync(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimers", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimersResponse")]
        System.Xml.Linq.XElement[] GetTimers(string userId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/GetTimers", ReplyAction="http://tempuri.org/IRemoveTimerService/GetTimersResponse")]
        System.Threading.Tasks.Task<System.Xml.Linq.XElement[]> GetTimersAsync(string userId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/ActivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/ActivateTimerResponse")]
        void ActivateTimer(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/ActivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/ActivateTimerResponse")]
        System.Threading.Tasks.Task ActivateTimerAsync(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/DeactivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/DeactivateTimerResponse")]
        void DeactivateTimer(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/DeactivateTimer", ReplyAction="http://tempuri.org/IRemoveTimerService/DeactivateTimerResponse")]
        System.Threading.Tasks.Task DeactivateTimerAsync(string userId, string timerId, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTime", ReplyAction="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTimeResponse")]
        void UpdateTimerDateTime(string userId, string timerId, System.DateTime fireDateTime, string accessKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTime", ReplyAction="http://tempuri.org/IRemoveTimerService/UpdateTimerDateTimeResponse")]
        System.Threading.Tasks.Task UpdateTimerDateTimeAsync(string userId, string timerId, System.DateTime fireDateTime, string accessKey);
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
        
        public void UnregisterTimer(string userId, string timerId, string accessKey) {
            base.Channel.UnregisterTimer(userId, timerId, accessKey);
        }
        
        public System.Threading.Tasks.Task UnregisterTimerAsync(string userId, string timerId, string accessKey) {
            return base.Channel.UnregisterTimerAsync(userId, timerId, accessKey);
        }
        
        public System.Xml.Linq.XElement GetTimer(string userId, string timerId, string accessKey) {
            return base.Channel.GetTimer(userId, timerId, accessKey);
        }
        
        public System.Threading.Tasks.Task<System.Xml.Linq.XElement> GetTimerAsync(string userId, string timerId, string accessKey) {
            return base.Channel.GetTimerAsync(userId, timerId, accessKey);
        }
        
        public System.Xml.Linq.XElement[] GetTimers(string userId, string accessKey) {
            return base.Channel.GetTimers(userId, accessKey);
        }
        
        public System.Threading.Tasks.Task<System.Xml.Linq.XElement[]> GetTimersAsync(string userId, string accessKey) {
            return base.Channel.GetTimersAsync(userId, accessKey);
        }
        
        public void ActivateTimer(string userId, string timerId, string accessKey) {
            base.Channel.ActivateTimer(userId, timerId, accessKey);
        }
        
        public System.Threading.Tasks.Task ActivateTimerAsync(string userId, string timerId, string accessKey) {
            return base.Channel.ActivateTimerAsync(userId, timerId, accessKey);
        }
        
        public void DeactivateTimer(string userId, string timerId, string accessKey) {
            base.Channel.DeactivateTimer(userId, timerId, accessKey);
        }
        
        public System.Threading.Tasks.Task DeactivateTimerAsync(string userId, string timerId, string accessKey) {
            return base.Channel.DeactivateTimerAsync(userId, timerId, accessKey);
        }
        
        public void UpdateTimerDateTime(string userId, string timerId, System.DateTime fireDateTime, string accessKey) {
            base.Channel.UpdateTimerDateTime(userId, timerId, fireDateTime, accessKey);
        }
        
        public System.Threading.Tasks.Task UpdateTimerDateTimeAsync(string userId, string timerId, System.DateTime fireDateTime, string accessKey) {
            return base.Channel.UpdateTimerDateTimeAsync(userId, timerId, fireDateTime, accessKey);
        }
    }
}
