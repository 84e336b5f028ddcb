/*
 * Moves an object from originalPosition to targetPosition, shows an explosion there, then puts the
 * object back and switches it off. Awake sets the speed so that the flight lasts as long as the
 * explosion particle's duration, and the explosion phase then waits that same duration before
 * resetting.
 */
using UnityEngine;

public class Proyectil : MonoBehaviour
{
    public Transform originalPosition;
    public Transform targetPosition;
    private float speed ;
    public GameObject particleProyectil;
    public GameObject particleExplosion;
    private bool explosion = false;
    private float explosionDuration;
    private float explosionTime ;
    void Awake () {
        explosionDuration = particleExplosion.GetComponent<ParticleSystem>().duration;
        speed = Vector3.Distance (originalPosition.position, targetPosition.position) / explosionDuration;
        explosionTime = explosionDuration;
    }

    void Start () {
        
    }

    void Update () {
        if (!explosion) {
            transform.position = Vector3.MoveTowards (transform.position, targetPosition.position, speed * Time.deltaTime);
            // MoveTowards lands exactly on the target once the remaining distance fits in one
            // step, so this tolerance is met on the arrival frame.
            if (Vector3.Distance (transform.position, targetPosition.position) < 0.001) {
                explosion = true;
                particleProyectil.SetActive (false);
                particleExplosion.SetActive (true);

            }
        } else {
            explosionTime -= Time.deltaTime;
            if(explosionTime <= 0){
                resetOnImpact ();
            }
        }
    }

    /// <summary>
    /// Awake does not run again when the object is re-enabled, so a later flight keeps the first
    /// speed even if the endpoints have moved.
    /// </summary>
    void resetOnImpact () {
        transform.position = originalPosition.position;
        explosionTime = explosionDuration;
        particleProyectil.SetActive (true);
        particleExplosion.SetActive (false);
        explosion = false;
        gameObject.SetActive (false);
    }
}
