using UnityEngine;

/// <summary>
/// The wave music's timing: fade lengths in milliseconds and the waits between the steps in seconds.
/// </summary>
public class AudioTimeManager : MonoBehaviour
{
	public static AudioTimeManager instance;

	public float wavePreEffectToFadeOutStateNormal = 1f;
	public float fadeOutStateNormal = 5f;
	public float FadeOutStateNormalToFadeInStateWaveComing = 1f;
	public float fadeInStateWaveComing = 5f;
	public float FadeInMusicStateWaveComingToFadeInStateWaveOn = 2f;
	public float fadeOutStateWaveComing = 5f;
	public float fadeInStateWaveOn = 5f;
	public float WaveAlarmEffectPlayToWaveMoving = 1f;
	public float fadeInWaveEffect = 5f;
	public float fadeOutStateWaveOn = 5f;
	public float fadeInStateWavePreOff = 5f;
	public float fadeOutWaveEffect = 5f;
	public float fadeInStateNormal = 5f;
	public float fadeOutStateWavePreOff = 5f;

	void Awake()
	{
		instance = this;
	}
}
