/*
 * Trap that cycles forever through three phases. It is off for pause seconds. It then plays only
 * this particle system, not its children, for warning seconds. Finally it plays the full fire with
 * the trigger enabled for duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireTrap : MonoBehaviour
{
    [SerializeField]
    float duration;
    [SerializeField]
    float warning;
    [SerializeField]
    float pause;

    [SerializeField]
    float dotDuration;
    [SerializeField]
    float dotInterval;
    [SerializeField]
    int dotDps;
    [SerializeField]
    BoxCollider m_col;
    [SerializeField]
    ParticleSystem firePS;

    void Start()
    {
        StartCoroutine(MainState());
    }

    private IEnumerator MainState()
    {
        while (true)
        {
            m_col.enabled = false;
            firePS.Stop();
            
            yield return new WaitForSeconds(pause);

            firePS.Play(false);

            yield return new WaitForSeconds(warning);

            firePS.Play();
            m_col.enabled = true;

            yield return new WaitForSeconds(duration);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other);
        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Hero")
        {
            // Enemy- or Hero-tagged objects that enter while the trigger is on get damage over
            // time.
            other.gameObject.GetComponent<BaseTank>().AddDoT(dotDps, dotDuration, dotInterval);
        }
    }
}
