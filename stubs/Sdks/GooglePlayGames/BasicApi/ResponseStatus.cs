// Stand-in for the Google Play Games plugin's response status (GooglePlayGames.BasicApi): the in-tree
// CommonTypesUtil only names the type; no status is ever answered here.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
    }
}
