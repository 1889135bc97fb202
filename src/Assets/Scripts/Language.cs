/// <summary>
/// English is 0 and French 1, matching the language dropdown's order.
/// </summary>
public enum Language
{
    English,
    French
}
