/*
 * Names of analytics actions and parameters. Only their names are sent (ToString), so the names
 * must stay as they are, including the spelling of ShopActions.LifetmeCoins.
 */

public enum GameActions
{
    Play_Offline,
    Shop,
    Leaderboard,
    Achievement,
    Pause_Loaded,
    Exit_From_Pause,
    Use_Revive,
    Yes,
    No
}

public enum ShopActions
{
    LifetmeCoins,
    CoinSpent,
    CurrentWalletValue,
    OpenShopCategory,
    BuyAttempt,
    BuySuccess,
    BuyFailed,
    Equipped,
    Unequipped
}

public enum ParameterName
{
    First_Play_Tournament_Game,
    First_Play_Tournament_End,
    Lifetime_Session_Number
}

public enum PayoutScreenActions
{
    Play_Again,
    Shop,
    Home
}
