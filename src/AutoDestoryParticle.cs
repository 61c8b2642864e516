/*
 * Removes a particle effect on its own. Awake starts a coroutine that waits one system duration
 * and stops emission, then waits one more duration so live particles can play out, then destroys
 * the whole GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestoryParticle : MonoBehaviour
{

    public AutoDestoryParticle()
    {
    }

    void Awake()
    {
        ParticleSystem p = GetComponent<ParticleSystem>();
        StartCoroutine(AutoDestroy(p.duration));
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator AutoDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        ParticleSystem p = GetComponent<ParticleSystem>();
        p.Stop();
        yield return new WaitForSeconds(p.duration);
        Destroy(this.gameObject);
    }
}
