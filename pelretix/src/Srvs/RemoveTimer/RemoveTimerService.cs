/*
 * Defines the WCF contract for managing delete timers and implements it on top of App.DB. Every
 * operation except Nop first compares the caller's access key with a fixed key, ignoring case, and
 * throws ArgumentException on a mismatch. After that check, each call is a single database call.
 * Activation and fire time are changed through SetTimerValue, which writes the same string formats
 * that FileRemover reads back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Linq;

namespace pelretix.Srvs.RemoveTimer
{
    [ServiceContract()]
    public interface IRemoveTimerService
    {
        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        void Nop();

        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        XElement RegisterTimer(string userId, string type, string device, string objectId, DateTime fireDateTime, bool activate, string option, string accessKey);

        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        void UnregisterTimer(string userId, string timerId, string accessKey);
        
        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        XElement GetTimer(string userId, string timerId, string accessKey);
        
        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        IEnumerable<XElement> GetTimers(string userId, string accessKey);

        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        void ActivateTimer(string userId, string timerId, string accessKey);

        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        void DeactivateTimer(string userId, string timerId, string accessKey);

        [OperationContract]
        [FaultContract(typeof(IRemoveTimerServiceFaultException))]
        void UpdateTimerDateTime(string userId, string timerId, DateTime fireDateTime, string accessKey);
    }

    /// <summary>
    /// Fault detail type declared for every operation; it carries a message, data and a trace as
    /// strings.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/RemoveTimerService")]
    public class IRemoveTimerServiceFaultException
    {
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string Data { get; set; }
        [DataMember]
        public string Trace { get; set; }
    }

    public class RemoveTimerService : IRemoveTimerService
    {
        /// <summary>
        /// The key that every operation except Nop checks against.
        /// </summary>
        string _accessKey = "F482BBF2-CCC4-4363-B1C7-E4148359154D";

        /// <summary>
        /// Takes no key and does nothing, so it can be called without one.
        /// </summary>
        public void Nop()
        {
        }

        public XElement RegisterTimer(string userId, string type, string device, string objectId, DateTime fireDateTime, bool activate, string option, string accessKey)
        {
            // A null accessKey throws NullReferenceException from ToUpper before the comparison is
            // made.
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            // The new or reused timer id goes straight into GetTimer, so the caller gets the
            // stored element, with its generated id and registration time, re-read from the file.
            return (this.GetTimer(userId, App.DB.RegisterTimer(userId, type, device, objectId, fireDateTime, activate, option), accessKey));
        }

        public void UnregisterTimer(string userId, string timerId, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            // An unknown timer id is ignored without error.
            App.DB.UnregisterTimer(userId, timerId);
        }

        public XElement GetTimer(string userId, string timerId, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            return (App.DB.GetTimer(userId, timerId));
        }

        public IEnumerable<XElement> GetTimers(string userId, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            // An empty userId lists the timers registered without a user.
            return (App.DB.GetTimers(userId));
        }

        public void ActivateTimer(string userId, string timerId, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            // true.ToString() writes "True", which FileRemover reads with Convert.ToBoolean; an
            // unknown timer is silently skipped.
            App.DB.SetTimerValue(userId, timerId, "isActivated", true.ToString());
        }

        public void DeactivateTimer(string userId, string timerId, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            App.DB.SetTimerValue(userId, timerId, "isActivated", false.ToString());
        }

        public void UpdateTimerDateTime(string userId, string timerId, DateTime fireDateTime, string accessKey)
        {
            if (accessKey.ToUpper() != _accessKey.ToUpper())
            {
                throw new ArgumentException("Invalid access key.");
            }
            // Stored in round-trip "o" format so that FileRemover's DateTime.Parse reads back the
            // same instant. A past time makes an activated timer due on the next tick.
            App.DB.SetTimerValue(userId, timerId, "fire", fireDateTime.ToString("o"));
        }
    }
}
