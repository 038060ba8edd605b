// Stand-in for the Mirror networking library: host mode in this process, with the local client as
// connection 0. The base callbacks keep the server's books of its connections.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public class NetworkConnectionToClient
    {
        public readonly int connectionId;
        public bool isReady;

        public NetworkConnectionToClient(int connectionId) => this.connectionId = connectionId;
    }

    public class NetworkManager : MonoBehaviour
    {
        readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();

        public virtual void Awake() { }

        public virtual void OnStartServer() { }

        public virtual void OnStopServer() { }

        public virtual void OnStartClient() { }

        public virtual void OnStopClient() { }

        public virtual void OnServerReady(NetworkConnectionToClient conn) => conn.isReady = true;

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => connections.Remove(conn.connectionId);

        /// <summary>The local client tells the server it is ready.</summary>
        public virtual void OnClientConnect() => OnServerReady(connections[0]);

        public virtual void OnClientDisconnect() { }

        public void StartHost()
        {
            OnStartServer();
            OnStartClient();
            connections[0] = new NetworkConnectionToClient(0);
            OnClientConnect();
        }

        public void StopHost()
        {
            OnClientDisconnect();
            OnStopClient();
            foreach (var conn in connections.Values.ToList()) OnServerDisconnect(conn);
            OnStopServer();
        }
    }
}
