/*
 * Small enums of the game. EnemyType and FriendBoosterType are stored in the enemy and friend
 * booster assets, and SkyDragonPowerType names are the sky dragon animator's parameters, so the
 * names must stay as they are.
 */

// Size class of an enemy; it sets its health (1, 2, 3) and its spawn group.
public enum EnemyType
{
    Small,
    Medium,
    Large
}

// Way an enemy walks: spawned left of the player it goes right, and the other way round.
public enum EnemyDirection
{
    GoingLeft,
    GoingRight
}

// Coin-bought helper during a round; None when a round starts without one.
public enum FriendBoosterType
{
    None,
    MoreHealth,
    MoreCoins,
    Shield,
    FullPower
}

// Attack of the sky dragon, chosen from the equipped dragon.
public enum SkyDragonPowerType
{
    None,
    TailSwipe,
    Roar,
    WingBlast,
    Flame
}

// Phase of the sky dragon: off (flying), on (attacking), or casting its blow on the enemies.
public enum SkyDragonPowerState
{
    PowerOff,
    PowerOn,
    Casting
}

// Which particle config CombatParticleSpawnManager.Spawn reads a code from.
public enum ParticleGroup
{
    Combat,
    Dragon
}

// Look of a world button: the world in use, one that can be selected, one to unlock, or none.
public enum WorldSelectButtonState
{
    Active,
    Selectable,
    Unlockable,
    Disabled
}

// What a shop entry's button does when pressed.
public enum ShopEntryButtonState
{
    Buyable,
    Openable,
    Equippable,
    Equipped,
    Unlocked,
    Locked
}

// Costume worn in a round, read by CostumeSwapper from the costume equipped in the shop.
public enum EquippedCostume
{
    Normal,
    Dark,
    Honey,
    Hyacinth,
    Sunset,
    Light
}
