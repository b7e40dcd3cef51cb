/*
 * Makes a light flicker around its starting intensity. Every frequency seconds it picks a new
 * target within ±variance of that base, and each frame it eases the intensity toward that target.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightTwinkling : MonoBehaviour
{
    public float frequency = 0.1f;
    public float variance = 0.1f;

    private float intensity;
    private Light cachedLight;

    private float next;
    private float target;
    
    private void Awake()
    {
        cachedLight = light;
        intensity = cachedLight.intensity;
        target = intensity;
    }
    
    private void Update()
    {
        // A floor of 0.01 keeps the division by frequency below well defined.
        if (frequency < 0.01f) {
            frequency = 0.01f;
        }

        if (next < Time.time) {
            next = Time.time + frequency;
            // With intensity 2 and variance 0.1, the target lands between 1.8 and 2.2.
            target = intensity + intensity * UnityEngine.Random.Range(-variance, variance);
        }

        cachedLight.intensity = Mathf.Lerp(
            cachedLight.intensity,
            target,
            Time.deltaTime / frequency
        );
    }
}
