/*
 * Plain record pairing a Rewired player id with a player id, name and point tally.
 */
using Mirror;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class PlayerMap
{
    public int RewiredPlayerId { get; set; }
    public int PlayerId { get; set; }
    public string PlayerName { get; set; }
    public int Points { get; set; }

    public PlayerMap (int rewiredPlayerId, string playerName, int playerId)
    {
        RewiredPlayerId = rewiredPlayerId;
        PlayerName = playerName;
        PlayerId = playerId;
        // Every new player starts with zero points.
        Points = 0;
    }
}
