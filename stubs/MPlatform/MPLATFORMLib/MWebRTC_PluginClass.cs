// Stand-in for the video SDK's MPLATFORMLib.MWebRTC_PluginClass (sends an object's video over WebRTC). Nothing is
// sent and no signalling server is contacted: it keeps its properties and its logged-in state.
using System;
using System.Collections.Concurrent;

namespace MPLATFORMLib
{
    public class MWebRTC_PluginClass
    {
        private readonly ConcurrentDictionary<string, string> props = new ConcurrentDictionary<string, string>();
        private string server;

        /// <summary>
        /// Raised with "logged_in" on Login and "logged_out" on Logout.
        /// </summary>
        public event OnEventSafeHandler OnEventSafe;

        public void PropsSet(string bsName, string bsValue)
        {
            props[bsName] = bsValue;
        }

        /// <summary>
        /// A property never set reads as an empty string.
        /// </summary>
        public void PropsGet(string bsName, ref string pbsValue)
        {
            pbsValue = props.TryGetValue(bsName, out var value) ? value : string.Empty;
        }

        /// <summary>
        /// Gives this session a new peer id.
        /// </summary>
        public void Login(string bsServerURL, string bsParams, out string pbsPeerID)
        {
            pbsPeerID = Guid.NewGuid().ToString();
            server = bsServerURL;
            OnEventSafe?.Invoke(string.Empty, "logged_in", server, null);
        }

        public void Logout()
        {
            if (server == null)
            {
                return;
            }
            var address = server;
            server = null;
            OnEventSafe?.Invoke(string.Empty, "logged_out", address, null);
        }
    }
}
