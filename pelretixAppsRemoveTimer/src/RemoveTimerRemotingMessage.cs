/*
 * Server-side object reached through remoting: a client's call to SendMessage raises MessageEvent
 * in the process that published it.
 */
using System;

namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // RemoveTimerRemotingMessage class
    //------------------------------------------------------------------------+
    class RemoveTimerRemotingMessage : MarshalByRefObject
    {
        // メッセージを受けるイベント
        public event EventHandler<RemoveTimerRemotingArgs> MessageEvent;

        public void SendMessage( String message )
        {
            // With no subscriber the message is dropped without error.
            if( MessageEvent != null )
            {
                MessageEvent( this, new RemoveTimerRemotingArgs() { Message = message} );
            }
        }
    }
    //------------------------------------------------------------------------+
    // RemoveTimerRemotingArgs class
    //------------------------------------------------------------------------+
    public class RemoveTimerRemotingArgs : EventArgs
    {
        /// <summary>
        /// Holds the string the client sent, which RemoveTimerRemotingClient produces from an
        /// XElement.
        /// </summary>
        public String Message { get; set; }
    }
}
