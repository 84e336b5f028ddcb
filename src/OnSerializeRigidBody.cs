/// <summary>
/// Which rigidbody velocities get serialized: linear, angular or both, coded 0 to 2.
/// </summary>
public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,   
    OnlyAngularVelocity = 1, 
    All = 2,
}
