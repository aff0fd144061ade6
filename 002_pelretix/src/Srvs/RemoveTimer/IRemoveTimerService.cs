using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.ServiceModel;

namespace pelretix.Srvs.RemoveTimer {

  /// <summary>
  /// WCF contract for managing timed jobs; RegisterTimer and GetTimers take an access key, the
  /// timerId operations do not.
  /// </summary>
  [ServiceContract]
  public interface IRemoveTimerService {

    [OperationContract]
    void Nop();

    [OperationContract]
    XElement RegisterTimer(string userId, string type, string device, string objectId, DateTime fireDateTime, bool activate, string option, string accessKey);

    [OperationContract]
    void UnregisterTimer(string timerId);

    [OperationContract]
    XElement GetTimer(string timerId);

    [OperationContract]
    IEnumerable<XElement> GetTimers(string userId, string accessKey);

    [OperationContract]
    void ActivateTimer(string timerId);

    [OperationContract]
    void DeactivateTimer(string timerId);

    [OperationContract]
    void UpdateTimerDateTime(string timerId, DateTime fireDateTime);
  }
}
