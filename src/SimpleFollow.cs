/*
 * Each frame snaps this object to the target's position plus offset; with no target it stays put.
 */
using UnityEngine;

public class SimpleFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = Vector3.zero;

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
