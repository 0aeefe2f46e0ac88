/*
 * SetDirty takes an Fsm and does nothing with it.
 */
using UnityEngine;
namespace HutongGames.PlayMaker
{
    public class UpdateHelper
    {
        public static void SetDirty(Fsm fsm)
        {
        }
    }
}
