/*
 * Publishes one RemoveTimerRemotingMessage over a local IPC port so other processes on the machine
 * can deliver text messages, and lets callers subscribe to what arrives. The channel's security
 * descriptor denies network logons and allows the current user, administrators and LocalSystem.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.AccessControl;
using System.Security.Principal;


namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // RemoveTimerRemotingServer class
    //------------------------------------------------------------------------+
    public class RemoveTimerRemotingServer
    {
        /// <summary>
        /// Kept so the event accessors below can forward subscriptions to the published instance.
        /// </summary>
        RemoveTimerRemotingMessage _message;

        /// <summary>
        /// Zero lease and renew times mean an infinite lease, so remoting lifetime management never
        /// disconnects the published object; these settings apply to the whole AppDomain.
        /// </summary>
        public RemoveTimerRemotingServer()
        {
            // リモート先のオブジェクトに設定する有効期限
            LifetimeServices.LeaseTime = TimeSpan.Zero;

            // リモート先のオブジェクトの有効期限に達していても呼び出し動作すると延長する時間
            LifetimeServices.RenewOnCallTime = TimeSpan.Zero;
            
            //--------------------------
            // IPCチャンネルを作成。
            //--------------------------
            IDictionary props = new Hashtable();
            // チャンネル名
            props["portName"] = "mu.Apps.RemoveTimer_1.0.0";

            // システムユーザと管理者グループにフルコントロールを付与するアクセス制御リストを作成。
            var sidCurrentUser = System.Security.Principal.WindowsIdentity.GetCurrent().User;
            var sidAdmins = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null);
            var sidSystem = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null);
            // The network SID is present in the tokens of users logged on over the network, so
            // this deny entry blocks them even when they are administrators.
            var sidNetwork = new System.Security.Principal.SecurityIdentifier("S-1-5-2");
            // The last argument is only an initial capacity; the ACL grows as entries are added.
            var dacl = new DiscretionaryAcl(false, false, 1);

            // DENY Network
            dacl.AddAccess(AccessControlType.Deny, sidNetwork, -1, InheritanceFlags.None, PropagationFlags.None);

            // ALLOW Current User, Administrators, Systems
            dacl.AddAccess(AccessControlType.Allow, sidCurrentUser, -1, InheritanceFlags.None, PropagationFlags.None);
            // In every entry the mask -1 sets all access bits; the ACL keeps deny entries ahead of
            // allow entries, so the network deny is checked first.
            dacl.AddAccess(AccessControlType.Allow, sidAdmins, -1, InheritanceFlags.None, PropagationFlags.None);
            dacl.AddAccess(AccessControlType.Allow, sidSystem, -1, InheritanceFlags.None, PropagationFlags.None);

            // 上記の Access Control List を持つ Security Descriptor を作成
            var securityDescriptor =
                new CommonSecurityDescriptor(false, false,
                                             ControlFlags.OwnerDefaulted | ControlFlags.GroupDefaulted | ControlFlags.DiscretionaryAclPresent,
                                             null, null, null, dacl);

            // IPCチャンネルを作成してSecurity Descriptor を設定。
            ChannelServices.RegisterChannel(new IpcServerChannel(props, null, securityDescriptor), false);

            //------------------------------------
            // サーバオブジェクトを作成。
            //------------------------------------
            _message = new RemoveTimerRemotingMessage();

            // MarshalByRefObjectを継承したオブジェクトをリモートオブジェクトに登録
            // 公開オブジェクト名は"RemotingMessage"
            System.Runtime.Remoting.RemotingServices.Marshal(_message, "RemotingMessage",
                typeof(RemoveTimerRemotingMessage));
        }

        // メッセージを受けるイベント
        public event EventHandler<RemoveTimerRemotingArgs> MessageEvent
        {
            // Subscriptions go straight to the published object, so handlers run whenever a client
            // calls SendMessage.
            add { _message.MessageEvent += value; }
            remove { _message.MessageEvent -= value; }
        }
    }
}
