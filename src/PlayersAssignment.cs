using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>Assigns Rewired players.</summary>
[AddComponentMenu("")]
public class PlayersAssignment : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; UI reads playersMap through this to score and rank players.
    /// </summary>
    public static PlayersAssignment instance;
    public List<PlayerMap> playersMap = new List<PlayerMap>();

    void Awake()
    {
        instance = this;
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Update()
    {
        // Polls every Rewired player each frame, so any controller can join while its Assignment
        // map is enabled.
        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            if (ReInput.players.GetPlayer(i).GetButtonDown("JoinGame"))
            {
                AssignNewPlayer(i);
            }
        }
    }

    /// <summary>
    /// The game id is the join order, not the Rewired id: if Rewired player 3 joins first, it gets
    /// id 0 and the name Player1.
    /// </summary>
    void AssignNewPlayer(int rewiredPlayerId)
    {
        // Get the Rewired Player
        int id = playersMap.Count;
        Rewired.Player rewiredPlayer = ReInput.players.GetPlayer(rewiredPlayerId);

        // Remove the Assignment map so all Players don't share the same map
        rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Assignment");

        // Enable the default UI map
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Default");

        // add your Player to our list
        playersMap.Add(new PlayerMap(rewiredPlayerId, $"Player{id + 1}", id));

        // The lobby only has slots for ids 0 to 7, so later joins are added to the list but not
        // shown there.
        UI.instance.NotifyNewPlayer(id);

        Debug.Log($"Added Rewired Player id {id}:{rewiredPlayerId}");
    }

    /// <summary>
    /// Toggles the Assignment map for every Rewired player, joined or not. UI turns it on in the
    /// lobby and off when the game starts.
    /// </summary>
    public void PlayerCanAssign(bool value)
    {
        foreach (Rewired.Player player in ReInput.players.Players)
        {
            // from this example, all Players have the assignment map
            // if you don't give special assignment rules to each Player, not needed
            player.controllers.maps.SetMapsEnabled(value, "Assignment");
        }
    }
}
