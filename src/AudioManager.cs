/*
 * Clips are played by index through three AudioSources. PlayMusic and PlayEffects turn the enum
 * value into an index into musicClips or effectClips, and PlayNumberSounds uses the number itself
 * as the index into numberClips. Effects and number call-outs share effectsSource, so starting one
 * cuts off the other.
 */
using UnityEngine;

/// <summary>
/// Plays the button, chip and round sounds; Mute silences everything.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource wheelSpinSound;
    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip[] musicClips;
    public AudioClip[] effectClips;
    public AudioClip[] numberClips;

    private static AudioManager audioManager;

    public static AudioManager Instance
    {
        get
        {
            if (audioManager == null)
            {
                audioManager = FindObjectOfType<AudioManager>();
            }
            return audioManager;
        }
    }

    public void Mute(bool mute)
    {
        // wheelSpinSound is muted too, though nothing here plays it.
        wheelSpinSound.mute = mute;
        musicSource.mute = mute;
        effectsSource.mute = mute;
    }

    public void PlayMusic(Music music)
    {
        // The enum's order must match the array: the enum's third member plays musicClips[2].
        musicSource.clip = musicClips[(int)music];
        musicSource.Play();
    }

    public void PlayEffects(Effects effect)
    {
        effectsSource.clip = effectClips[(int)effect];
        effectsSource.Play();
    }

    /// <summary>
    /// Calls out a roulette number.
    /// </summary>
    public void PlayNumberSounds(int number)
    {
        // Number n plays numberClips[n], so the array needs one clip per number that can be
        // called, starting at 0.
        effectsSource.clip = numberClips[number];
        effectsSource.Play();
    }
}
