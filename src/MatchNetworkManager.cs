using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// An empty menu path keeps this manager out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class MatchNetworkManager : NetworkManager
{
    [Header("Network Controller")]
    public NetworkController networkController;

    public override void Awake()
    {
        base.Awake();
        // Runs after base.Awake so the controller's data exists before any network callback
        // reaches it.
        networkController.InitializeData();
    }

    /// <summary>
    /// Called on the server when a client is ready.
    ///
    /// This is called on the host / server
    /// </summary>
    /// <param name="conn">Connection to client</param>
    public override void OnServerReady(NetworkConnectionToClient conn)
    {
        base.OnServerReady(conn);
        
        networkController.OnServerReady(conn);
    }

    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        // Disconnect is run as a coroutine so the controller's cleanup can span frames.
        StartCoroutine(DoServerDisconnect(conn));
    }

    IEnumerator DoServerDisconnect(NetworkConnectionToClient conn)
    {
        yield return networkController.OnServerDisconnect(conn);

        // Base cleanup for the connection runs only after the controller's disconnect step has
        // finished.
        base.OnServerDisconnect(conn);
    }

    /// <summary>
    /// Called on the client when connected to a server.
    /// </summary>
    public override void OnClientConnect()
    {
        base.OnClientConnect();
        
        networkController.OnClientConnect();
    }

    /// <summary>
    /// Called on the client when disconnected from a server.
    ///
    /// This is called on the client when it disconnects from the server. Override this function to decide what happens when the client disconnects.
    /// </summary>
    public override void OnClientDisconnect()
    {
        // The controller is told first here, the reverse of the connect order, where base runs
        // first.
        networkController.OnClientDisconnect();

        base.OnClientDisconnect();
    }

    /// <summary>
    /// This is invoked when a server is started - including when a host is started.
    /// </summary>
    public override void OnStartServer()
    {
        networkController.OnStartServer();
    }

    /// <summary>
    /// This is invoked when the client is started.
    /// </summary>
    public override void OnStartClient()
    {
        networkController.OnStartClient();
    }

    /// <summary>
    /// This is called when a server is stopped - including when a host is stopped.
    /// </summary>
    public override void OnStopServer()
    {
        networkController.OnStopServer();
    }

    /// <summary>
    /// This is called when a client is stopped.
    /// </summary>
    public override void OnStopClient()
    {
        networkController.OnStopClient();
    }
}
