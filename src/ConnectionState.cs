/// <summary>
/// Implicit values run 0 to 4 in declaration order, so inserting a member shifts the later ones.
/// </summary>
public enum ConnectionState
{
    Disconnected,        // not running / not connected
    Connecting, 
    Connected,
    Disconnecting,
    InitializingApplication,
}
