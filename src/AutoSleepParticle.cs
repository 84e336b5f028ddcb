/*
 * Switches its GameObject off once its ParticleSystem's duration has passed after Start.
 */
using UnityEngine;

public class AutoSleepParticle : MonoBehaviour
{

    void Start()
    {
        Invoke("Stop", GetComponent<ParticleSystem>().duration);
    }

    void Stop()
    {
        gameObject.SetActive(false);
    }
}
