/*
 * Connects to the object that RemoveTimerRemotingServer publishes over an IPC channel and forwards
 * XML messages to it as strings. Every step swallows exceptions, so a missing server or a failed
 * setup shows up only as messages that silently go nowhere.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;


namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // RemoveTimerRemotingClient class
    //------------------------------------------------------------------------+
    public class RemoveTimerRemotingClient
    {
        private RemoveTimerRemotingMessage _message;
        private IpcClientChannel _clientChannel;

        //------------------------
        // コンストラクタ
        //------------------------
        public RemoveTimerRemotingClient()
        {
            try
            {
                _clientChannel = new IpcClientChannel();
                ChannelServices.RegisterChannel(_clientChannel, true);

                // GetObject only builds a proxy and does not contact the server, so connection
                // failures first appear in SendMessage; the port name and object URI must match
                // the server's.
                _message = (RemoveTimerRemotingMessage)
                                    Activator.GetObject(typeof(RemoveTimerRemotingMessage),
                                                        "ipc://mu.Apps.RemoveTimer_1.0.0/RemotingMessage");
            }
            catch
            {
            }
        }
        //------------------------
        // チャンネル解放
        //------------------------
        public void ReleaseChannel()
        {
            try
            {
                // Lets another client channel be registered later in this process.
                ChannelServices.UnregisterChannel(_clientChannel);
            }
            catch
            {
            }
        }

        public void SendMessage( XElement xMessage )
        {
            try
            {
                // If construction failed, _message is null and the resulting exception is
                // swallowed as well.
                _message.SendMessage(xMessage.ToString());
            }
            catch
            {
            }
        }
    }
}
