/// <summary>
/// Which transform components get serialized, from position only up to all, coded 0 to 4.
/// </summary>
public enum OnSerializeTransform
{
    OnlyPosition = 0, 
    OnlyRotation = 1, 
    OnlyScale = 2, 
    PositionAndRotation = 3, 
    All = 4,
}
