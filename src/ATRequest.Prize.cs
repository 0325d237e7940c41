/*
 * Describes a single prize as JsonUtility reads it; DateCreated and DateExpired convert the epoch
 * longs through ATExtensions.FromTimestamp on every read.
 */
using System;
using UnityEngine;

#region Responses
[Serializable]
public class GetPrizeDetailsResponse : ATDefinition<GetPrizeDetailsResponse>
{
    public long dateCreated;
    public long dateExpired;
    public string description;
    public string imageUrl;
    public string prizeId;
    /// <summary>
    /// Holds one of the ATConstants.PrizeInfoType values.
    /// </summary>
    public string prizeInfoType;
    public string title;

    public DateTime DateCreated { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateCreated);  } }
    public DateTime DateExpired { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateExpired); } }
}
    #endregion
