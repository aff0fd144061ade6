/*
 * Exposes one remoting object over a local IPC channel so that other processes on the machine can
 * push string messages into this process. The constructor turns off lease expiry and registers an
 * IPC server channel whose security descriptor denies sidNetwork and allows the current user,
 * Administrators and LocalSystem. It then marshals a RemoveTimerRemotingMessage under a fixed URI.
 * A remote SendMessage call raises that object's event, and the server's MessageEvent forwards
 * subscriptions to it, so handlers attached to the server receive each message.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections;

namespace pelretix.Apps.RemoveTimer
{
    /// <summary>
    /// Derives from MarshalByRefObject, so remote callers hold a proxy and SendMessage runs here,
    /// in the server process.
    /// </summary>
    class RemoveTimerRemotingMessage : MarshalByRefObject
    {
        public event EventHandler<RemoveTimerRemotingArgs> MessageEvent;

        public void SendMessage(string message)
        {
            // When nothing is subscribed, the message is dropped.
            if (MessageEvent != null)
            {
                MessageEvent(this, new RemoveTimerRemotingArgs() { Message = message });
            }
        }
    }

    public class RemoveTimerRemotingArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RemoveTimerRemotingServer
    {
        RemoveTimerRemotingMessage _message = null;

        public RemoveTimerRemotingServer()
        {
            // Avoid the lease timeouts
            LifetimeServices.LeaseTime = TimeSpan.Zero;
            // With LeaseTime at zero the lease is infinite, so the marshaled object lives as long
            // as the process and needs no renewal on calls.
            LifetimeServices.RenewOnCallTime = TimeSpan.Zero;

            // Create the server channel.
            var channelProperties = new Hashtable();
            channelProperties["portName"] = "pelretix.Apps.RemoveTimer_1.0.0";

            var sidCurrentUser = WindowsIdentity.GetCurrent().User;
            var sidAdministrators = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            var sidSystem = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            var sidNetwork = new SecurityIdentifier("S-1-5-2");

            // Create a Discretionary Access Control List (DACL) for the channel.
            var dacl = new DiscretionaryAcl(false, false, 1);
            // An access mask of -1 sets every bit, so the deny entry and each allow entry cover
            // full access.
            dacl.AddAccess(AccessControlType.Deny, sidNetwork, -1, InheritanceFlags.None, PropagationFlags.None);
            dacl.AddAccess(AccessControlType.Allow, sidCurrentUser, -1, InheritanceFlags.None, PropagationFlags.None);
            dacl.AddAccess(AccessControlType.Allow, sidAdministrators, -1, InheritanceFlags.None, PropagationFlags.None);
            dacl.AddAccess(AccessControlType.Allow, sidSystem, -1, InheritanceFlags.None, PropagationFlags.None);

            // Create a Common Security Descriptor (CSD) which contains the DACL.
            var csd = new CommonSecurityDescriptor(false, false, ControlFlags.OwnerDefaulted | ControlFlags.GroupDefaulted | ControlFlags.DiscretionaryAclPresent, null, null, null, dacl);

            var serverChannel = new IpcServerChannel(channelProperties, null, csd);
            ChannelServices.RegisterChannel(serverChannel, false);

            // Expose an object for remote calls.
            _message = new RemoveTimerRemotingMessage();
            RemotingServices.Marshal(_message, "RemotingMessage", typeof(RemoveTimerRemotingMessage));
        }

        /// <summary>
        /// Subscribing here attaches the handler to the marshaled object created in the
        /// constructor, so it fires on every remote SendMessage.
        /// </summary>
        public event EventHandler<RemoveTimerRemotingArgs> MessageEvent
        {
            add
            {
                _message.MessageEvent += value;
            }
            remove
            {
                _message.MessageEvent -= value;
            }
        }
    }
}
