/*
 * Loops a sound while QueuePlay calls keep topping up a short timer, and stops it once the timer
 * runs out.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CatapultSoundManager : MonoBehaviour
{
    float pitch = 1f;
    float maxPitch = 1.5f;

    float queueTimer;

    AudioSource S;

    private void Awake()
    {
        S = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (queueTimer > 0)
        {
            queueTimer -= Time.deltaTime;

            float currentPitch = S.pitch;
            currentPitch = Mathf.Clamp(currentPitch, pitch, maxPitch);

            S.pitch = currentPitch;
        }
        else
        {
            S.Stop();
        }
    }

    public void QueuePlay(AudioClip sound)
    {
        queueTimer += 0.1f;
        // Each call adds 0.1 s, capped at 0.5 s, so five quick calls give the most play time.
        queueTimer = Mathf.Clamp(queueTimer, 0, .5f);

        if (!S.isPlaying)
        {
            // The clip only changes when nothing is playing.
            S.clip = sound;
            S.pitch = pitch;
            S.loop = true;
            S.Play();
        }
    }
}
