/*
 * Keeps this particle system animating during a pause by simulating it with unscaled time whenever
 * timeScale drops below 0.01.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    private ParticleSystem particleSystem;
    private float lastTime;

    void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (Time.timeScale < 0.01f)
        {
            particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
