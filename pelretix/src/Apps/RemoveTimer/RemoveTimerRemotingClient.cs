/*
 * Sends XML messages as strings over an IPC client channel: the constructor registers the channel
 * and gets a proxy, SendMessage uses it, and ReleaseChannel unregisters it.
 */
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System;
using System.Xml.Linq;

namespace pelretix.Apps.RemoveTimer {

  public class RemoveTimerRemotingClient {

    private RemoveTimerRemotingMessage _message;
    private IpcClientChannel _clientChannel;

    public RemoveTimerRemotingClient() {
      try {
        _clientChannel = new IpcClientChannel();

        ChannelServices.RegisterChannel(_clientChannel, true);

        // GetObject only builds a proxy, so a missing server surfaces when SendMessage calls it,
        // where the exception is swallowed.
        _message = (RemoveTimerRemotingMessage)Activator.GetObject(typeof(RemoveTimerRemotingMessage), "ipc://mu.Apps.RemoveTimer_1.0.0/RemotingMessage");
      }
      catch {}
    }

    public void ReleaseChannel() {
      try {
        ChannelServices.UnregisterChannel(_clientChannel);
      }
      catch {}
    }

    public void SendMessage(XElement xMessage) { 
      try {
        _message.SendMessage(xMessage.ToString()); 
      }
      catch {}
    }
  }
}
