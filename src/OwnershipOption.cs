/// <summary>
/// Three ownership modes, Fixed, Takeover and Request, valued 0 to 2 by default.
/// </summary>
public enum OwnershipOption
{
    Fixed, 
	Takeover, 
    Request
}
