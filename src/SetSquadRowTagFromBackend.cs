/*
 * Tags a squad row for the tutorial using the player id saved in PlayerPrefs. When none is saved,
 * it uses the first reserve player SquadContent finds and saves that id. It then sets the
 * content's tutorial force-manipulate flag.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SetSquadRowTagFromBackend : FsmStateAction
{
    public FsmString Tag;

    public override void OnEnter()
    {
        string playerId = PlayerPrefs.GetString(NetworkKeys.buyPlayerTutorialID);

        if (string.IsNullOrEmpty(playerId))
        {
            playerId = SquadContent.inst.GetTutorialFirstReservePlayerIdFound();
            PlayerPrefs.SetString(NetworkKeys.buyPlayerTutorialID, playerId);
        }

        SquadContent.inst.SetTutorialTag(playerId, Tag.Value);
        SquadContent.inst.IsForceSetManipulateForTutorial = true;
    }
}
