/*
 * Defines the score-submission and add-attempts bodies. Each request wraps one int, which
 * JsonUtility writes as a single-key object, e.g. {"score":42}.
 */
using System;

using UnityEngine.Networking;

#region Responses
[Serializable]
public class SubmitScoreRequest : ATDefinition<SubmitScoreRequest>
{
    public int score;

    public SubmitScoreRequest(int score)
    {
        this.score = score;
    }
}

[Serializable]
public class SubmitScoreResponse : ATDefinition<SubmitScoreResponse>
{
    public int score;

    public SubmitScoreResponse(int score)
    {
        this.score = score;
    }
}

[Serializable]
public class AddAttemptsRequest : ATDefinition<AddAttemptsRequest>
{
    /// <summary>
    /// The number of attempts to add; AddAttemptsResponse carries attemptsRemaining in reply.
    /// </summary>
    public int addAttempts;

    public AddAttemptsRequest(int addAttempts)
    {
        this.addAttempts = addAttempts;
    }
}

[Serializable]
public class AddAttemptsResponse : ATDefinition<AddAttemptsResponse>
{
    public int attemptsRemaining;
}
#endregion
