/*
 * Static, process-wide publish point for two events: code raises player-enabled and scene-switch
 * notifications through the Invoke methods, and every subscribed handler receives the sender and
 * the args object; Reset drops all subscribers at once.
 */
using UnityEngine;


namespace DalvaVo.Helpers
{
    public class PlayerEnabledEventArgs : System.EventArgs
    {
        private int m_player;

        public PlayerEnabledEventArgs(int player)
        {
            m_player = player;
        }

        public int Player
        {
            get { return m_player; }
        }
    }

    public class SwitchSceneEventArgs : System.EventArgs
    {
        private string m_newScene;

        public SwitchSceneEventArgs(string newScene)
        {
            m_newScene = newScene;
        }

        public string NewScene
        {
            get { return m_newScene;}
        }

    }

    public static class EventSink
    {
        public static event PlayerEnabledEventHandler playerEnabled;
        public static event SwitchSceneEventHandler switchScene;

        /// <summary>
        /// Clears both subscriber lists, so handlers added before this call never fire again unless
        /// they subscribe anew.
        /// </summary>
        public static void Reset()
        {
            playerEnabled = null;
            switchScene = null;
        }

        public static void InvokePlayerEnabled(object sender, PlayerEnabledEventArgs e)
        {
            // Raising with no subscribers does nothing instead of calling a null delegate.
            if (playerEnabled != null)
                playerEnabled(sender, e);
        }

        public static void InvokeSwitchScene(object sender, SwitchSceneEventArgs e)
        {
            if (switchScene != null)
                switchScene(sender, e);
        }

    }
}
