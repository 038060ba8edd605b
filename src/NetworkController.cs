using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Receives the host callbacks that MatchNetworkManager forwards and keeps the server's ready
/// connections.
/// </summary>
public class NetworkController : MonoBehaviour
{
    /// <summary>
    /// The server's ready connections by connection id. Created by InitializeData.
    /// </summary>
    public Dictionary<int, NetworkConnectionToClient> readyConnections;

    public bool clientConnected = false;

    public void InitializeData()
    {
        readyConnections = new Dictionary<int, NetworkConnectionToClient>();
        Debug.Log("Dados do NetworkController inicializados");
    }

    public void OnServerReady(NetworkConnectionToClient conn)
    {
        readyConnections[conn.connectionId] = conn;
        Debug.Log($"Conexão pronta: {conn.connectionId}");
    }

    /// <summary>
    /// Run as a coroutine by MatchNetworkManager, which finishes the base cleanup after it.
    /// </summary>
    public IEnumerator OnServerDisconnect(NetworkConnectionToClient conn)
    {
        readyConnections.Remove(conn.connectionId);
        Debug.Log($"Conexão desconectada: {conn.connectionId}");
        yield break;
    }

    public void OnClientConnect()
    {
        clientConnected = true;
        Debug.Log("Cliente conectado ao servidor");
    }

    public void OnClientDisconnect()
    {
        clientConnected = false;
        Debug.Log("Cliente desconectado do servidor");
    }

    public void OnStartServer()
    {
        readyConnections.Clear();
        Debug.Log("Servidor iniciado");
    }

    public void OnStopServer()
    {
        readyConnections.Clear();
        Debug.Log("Servidor parado");
    }

    public void OnStartClient()
    {
        Debug.Log("Cliente iniciado");
    }

    public void OnStopClient()
    {
        Debug.Log("Cliente parado");
    }
}
