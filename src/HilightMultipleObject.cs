using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Highlights every UI object named in nameFSMList or tagged in tagFSMList, then hands all their
/// rect transforms to the tutorial manager as one block-highlight set. On exit, it clears the
/// highlights and empties the list.
/// </summary>
public class HilightMultipleObject : FsmStateAction
{
	[ArrayEditor( VariableType.String )]
	public FsmArray nameFSMList;
	
	[ArrayEditor( VariableType.String )]
	public FsmArray tagFSMList;
	
	[Title( "Delay arrow" )]
	public float delayShowArrow = 0;

    List<RectTransform> hilightObject;
    [Title( "alphaCut:0.2f, 0.462f" )]
    [HasFloatSlider( 0f, 1f )]
    public FsmFloat alphaCut = 0.462f;
	
	public override void Reset()
	{
	}

    public override void OnEnter()
    {
        // Rebuilt on each entry, so objects from an earlier run are not carried over.
        hilightObject = new List<RectTransform>();
        // Either list may be empty; if both are empty, BlockHighLight receives an empty list.
        if (nameFSMList.Length > 0)
        {
            foreach (string name in nameFSMList.Values)
            {
                // Every entry uses pointer angle 22; only delayShowArrow and alphaCut can be
                // configured here.
                TutorialManager.Instance.HilightObjectByName(name, 22, delayShowArrow, alphaCut.Value);
                hilightObject.Add(GameObject.Find(name).GetComponent<RectTransform>());
            }
        }

        if (tagFSMList.Length > 0)
        {
            foreach (string tag in tagFSMList.Values)
            {
                TutorialManager.Instance.HilightObjectByTag(tag, 22, delayShowArrow, alphaCut.Value);
                hilightObject.Add(GameObject.FindWithTag(tag).GetComponent<RectTransform>());
            }
        }

        TutorialManager.Instance.BlockHighLight(hilightObject);
    }

    public override void OnExit()
    {
        TutorialManager.Instance.DisableHilightedObjects();
        hilightObject.Clear();
        Finish();
    }
}
