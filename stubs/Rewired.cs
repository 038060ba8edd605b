// Stand-in for the Rewired input plug-in: eight players, ids 0-7, whose controller maps come in two
// categories, "Assignment" (JoinGame) and "Default" (Option1-Option4), all disabled at start.
// Press is the device side: the start (example/) and the tests call it in place of a controller.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady => players != null;
        public static PlayerHelper players { get; internal set; }
    }

    /// <summary>The input manager object of a scene: its Awake sets up the players afresh.</summary>
    public class InputManager : MonoBehaviour
    {
        void Awake() => ReInput.players = new PlayerHelper();
    }

    public class PlayerHelper
    {
        public readonly List<Player> Players = Enumerable.Range(0, 8).Select(id => new Player(id)).ToList();

        public int playerCount => Players.Count;

        public Player GetPlayer(int playerId) => playerId >= 0 && playerId < Players.Count ? Players[playerId] : null;
    }

    public class Player
    {
        static readonly Dictionary<string, string> categoryOfAction = new Dictionary<string, string>
        {
            ["JoinGame"] = "Assignment",
            ["Option1"] = "Default", ["Option2"] = "Default", ["Option3"] = "Default", ["Option4"] = "Default",
        };

        readonly Dictionary<string, int> pressFrames = new Dictionary<string, int>();

        public readonly string name;
        public readonly ControllerHelper controllers = new ControllerHelper();

        public Player(int id) => name = $"Rewired{id}";

        /// <summary>A press is seen during the next frame only, while a map holding the action is enabled.</summary>
        public void Press(string action) => pressFrames[action] = Time.frameCount + 1;

        public bool GetButtonDown(string actionName) =>
            pressFrames.TryGetValue(actionName, out var frame) && frame == Time.frameCount
            && controllers.maps.enabledCategories.Contains(categoryOfAction[actionName]);
    }

    public class ControllerHelper
    {
        public readonly MapHelper maps = new MapHelper();
    }

    public class MapHelper
    {
        internal readonly HashSet<string> enabledCategories = new HashSet<string>();

        public void SetMapsEnabled(bool state, string categoryName)
        {
            if (state) enabledCategories.Add(categoryName);
            else enabledCategories.Remove(categoryName);
        }
    }
}
