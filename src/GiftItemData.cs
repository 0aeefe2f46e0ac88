/*
 * Club jerseys and emblems offered as gifts, each keyed by a Guid.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GiftItemData {
    
    public Dictionary<Guid, ClubJerseyData> JerseyGift;
    public Dictionary<Guid, ClubEmblemData> EmblemGift;

}
