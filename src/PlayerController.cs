/*
 * Turns one Rewired player's four option buttons into quiz answers. Awake binds the player from
 * playerId, and Update then reads button-down states each frame and acts on them. Both steps only
 * do anything while UI.instance.currentScreen is "Offline" or "OfflineGame". On "Offline" presses
 * are only logged. On "OfflineGame" at most one press per frame is forwarded to
 * UI.instance.ChoosenAnswer with this controller's playerId.
 */
using System;
using Rewired;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Read only once in Awake to fetch the Rewired player; it is also the id sent with each
    /// answer, where UI finds the player by PlayerMap.RewiredPlayerId.
    /// </summary>
    public int playerId = 0;

    private Player player;

    /// <summary>
    /// Per-frame button-down flags; outside the two handled screens they keep their last values but
    /// nothing acts on them.
    /// </summary>
    private bool option1;
    private bool option2;
    private bool option3;
    private bool option4;

    private void Awake() 
    {
        player = ReInput.players.GetPlayer(playerId);
    }

    private void Update() 
    {
        // Skips the frame until Rewired has initialised and Awake found a player for playerId.
        if (!ReInput.isReady || player == null) return; 
        GetInput();
        ProcessInput();
    }

    private void GetInput() 
    {
        if(UI.instance.currentScreen.Equals("Offline")) {
            option1 = player.GetButtonDown("Option1");
            option2 = player.GetButtonDown("Option2");
            option3 = player.GetButtonDown("Option3");
            option4 = player.GetButtonDown("Option4");
        } else if (UI.instance.currentScreen.Equals("OfflineGame")) {
            option1 = player.GetButtonDown("Option1");
            option2 = player.GetButtonDown("Option2");
            option3 = player.GetButtonDown("Option3");
            option4 = player.GetButtonDown("Option4");
        }
    }

    private void ProcessInput() 
    {
        if(UI.instance.currentScreen.Equals("Offline")) {
            if (option1) Debug.Log("Botão Y pressionado no player: " + player.name);
            if (option2) Debug.Log("Botão X pressionado no player: " + player.name);
            if (option3) Debug.Log("Botão B pressionado no player: " + player.name);
            if (option4) Debug.Log("Botão A pressionado no player: " + player.name);
        } else if (UI.instance.currentScreen.Equals("OfflineGame")) {
            // Only the first pressed option counts, checked from 1 to 4: pressing 2 and 4 in the
            // same frame sends answer 2.
            if (option1) {
                Debug.Log(String.Format("PlayerId do Controller: {0}", playerId));
                UI.instance.ChoosenAnswer(playerId, 1);
            } else if (option2) {
                Debug.Log(String.Format("PlayerId do Controller: {0}", playerId));
                UI.instance.ChoosenAnswer(playerId, 2);
            } else if (option3) {
                Debug.Log(String.Format("PlayerId do Controller: {0}", playerId));
                UI.instance.ChoosenAnswer(playerId, 3);
            } else if (option4) {
                Debug.Log(String.Format("PlayerId do Controller: {0}", playerId));
                UI.instance.ChoosenAnswer(playerId, 4);
            }
        }
    }
}
