using System;

/// <summary>
/// A transfer-list player already sold to another club (GetTransferPlayer's SoldPlayers). A struct,
/// so the default value that TransferScoutContent hands to unsold rows reads as no owner and no
/// jersey instead of throwing.
/// </summary>
[Serializable]
public struct TransferPlayerData
{
    public Guid PlayerID;
    public string ClubName;
    public ClubJerseyData Jersey;
}
