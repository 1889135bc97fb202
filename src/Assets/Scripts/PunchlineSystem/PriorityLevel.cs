/// <summary>
/// Three priority levels ordered Low, Medium, High, valued 0 to 2.
/// </summary>
public enum PriorityLevel
{
    Low,
    Medium,
    High
}
