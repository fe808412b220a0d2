/*
 * Sinks the object and then destroys it, spawning one smoke effect at the start. It moves down 0.5
 * units every 0.2 seconds until y reaches -20, so from y = 0 that is 40 steps, about 8 seconds,
 * plus a final 0.5-second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Destruction : MonoBehaviour {
    private bool destroying;
    public ParticleSystem Smoke;
    void Start()
    {
        if (!destroying)
            StartCoroutine(DestroyTower());
    }

    IEnumerator DestroyTower()
    {
        destroying = true;
        if (Smoke)
        {
            Instantiate(Smoke.gameObject, transform.position, Quaternion.identity);
        }

        while (transform.position.y > -20f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z);
            yield return new WaitForSeconds(.2f);
        }

        yield return new WaitForSeconds(.5f);

        destroying = false;
        Destroy(gameObject);
    }
}
