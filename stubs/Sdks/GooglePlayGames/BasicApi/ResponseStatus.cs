// Stand-in for the Google Play Games plugin's response status (GooglePlayGames.BasicApi): positive
// values are successes, negative ones failures (the in-tree CommonTypesUtil relies on that).
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        InternalError = -2,
        NotAuthorized = -3,
        Timeout = -5
    }
}
