/*
 * Turns off emission on all child particle systems when enabled, then one frame later turns it
 * back on and replays each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;

	void OnEnable()
    {
		systems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems)
             system.enableEmission = false;
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        yield return null;

        foreach (ParticleSystem system in systems)
        {
            system.enableEmission = true;
            system.Play(true);
        }
    }
}
