/// <summary>
/// Two kinds of turn end, named BASIC and DURING_RETRIEVING.
/// </summary>
public enum EndTurnType
{
    BASIC,
    DURING_RETRIEVING
}
