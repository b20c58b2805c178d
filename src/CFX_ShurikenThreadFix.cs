/*
 * Turns off emission on every ParticleSystem under this object during Awake, then a coroutine
 * waits one frame, turns emission back on and plays each system with its children.
 */
using System.Collections;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;

    public CFX_ShurikenThreadFix()
    {
    }

    private void Awake()
    {
        this.systems = base.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in this.systems)
        {
            ParticleSystem.EmissionModule emission = system.emission;
            emission.enabled = false;
        }
        base.StartCoroutine("WaitFrame");
    }

    private IEnumerator WaitFrame()
    {
        // Yielding null resumes on the next frame, so no particles are emitted during the first
        // frame.
        yield return null;
        foreach (ParticleSystem ps in this.systems)
        {
            ParticleSystem.EmissionModule emission = ps.emission;
            emission.enabled = true;
            ps.Play(true);
        }
    }
}
