/// <summary>
/// Which player to affect: Player01, Player02, or Both of them.
/// </summary>
public enum PlayerToAffect
{
    Player01,
    Player02,
    Both
}
