// Stand-in for Rewired (the input library): ReInput.players.GetPlayer(0) reads the per-frame buttons and
// axes that the host or a test sets through Engine.PressButton / Engine.SetMouse; a press lasts one frame.
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            private readonly Player player = new Player();

            public Player GetPlayer(int playerId)
            {
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            public Keyboard Keyboard { get; } = new Keyboard();
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();
    }

    public sealed class Keyboard
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class Player
    {
        public bool GetButtonDown(string actionName)
        {
            return Input.buttons.Contains(actionName);
        }

        public bool GetAnyButton()
        {
            return Input.buttons.Count > 0;
        }

        public bool GetAnyButtonDown()
        {
            return Input.buttons.Count > 0;
        }

        public float GetAxis(string actionName)
        {
            return Input.GetAxis(actionName);
        }

        public float GetAxisRawDelta(string actionName)
        {
            return Input.GetAxis(actionName);
        }
    }
}
