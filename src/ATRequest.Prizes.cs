/*
 * Defines the bodies for claiming and fulfilling awarded prizes. Both requests carry an array of
 * awarded prize ids, such as those in GetMatchDetailsResponse_AwardedPrize. Both responses list a
 * result per prize, with its match, prize info type and status.
 */
using System;

using UnityEngine.Networking;

#region Responses
[Serializable]
public class ClaimPrizeListRequest : ATDefinition<ClaimPrizeListRequest>
{
    /// <summary>
    /// The constructor stores the caller's array reference, so changing the array before ToJson
    /// changes what is sent.
    /// </summary>
    public string[] awardedPrizeIds;

    public ClaimPrizeListRequest(string[] awardedPrizeIds)
    {
        this.awardedPrizeIds = awardedPrizeIds;
    }
}

[Serializable]
public class ClaimPrizeListResponse : ATDefinition<ClaimPrizeListResponse>
{
    public string externalPlayerId;
    public string[] failedAwardedPrizeIds;
    public ClaimPrizeListResponse_ClaimedPrize[] prizes;
}

[Serializable]
public class ClaimPrizeListResponse_ClaimedPrize : ATDefinition<ClaimPrizeListResponse_ClaimedPrize>
{
    public string matchId;
    /// <summary>
    /// prizeInfoType holds an ATConstants.PrizeInfoType value, and status holds an
    /// ATConstants.PrizeStatus value.
    /// </summary>
    public string encryptedPrizeInfo;
    public string prizeInfoType;
    public string status;
}

[Serializable]
public class FulfillPrizeListRequest : ATDefinition<FulfillPrizeListRequest>
{
    public string[] awardedPrizeIds;

    public FulfillPrizeListRequest(string[] awardedPrizeIds)
    {
        this.awardedPrizeIds = awardedPrizeIds;
    }
}

[Serializable]
public class FulfillPrizeListResponse : ATDefinition<FulfillPrizeListResponse>
{
    public string externalPlayerId;
    public string[] failedAwardedPrizeIds;
    public FulfillPrizeListResponse_FulfilledPrize[] prizes;
}

[Serializable]
public class FulfillPrizeListResponse_FulfilledPrize : ATDefinition<FulfillPrizeListResponse_FulfilledPrize>
{
    public string matchId;
    public string encryptedPrizeInfo;
    public string prizeInfoType;
    public string status;
}
#endregion
