/*
 * Holds three audio sources for the slot game; Instance finds the object named SoundManager on
 * first use and caches it, and toggleSpinSound starts or stops the spin sound depending on whether
 * it is playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	static private SoundManager instance = null;

	public AudioSource spinSound;
	public AudioSource spinStopSound;
	public AudioSource cashOutSound;

	static public SoundManager Instance
	{
		get {
			if(instance == null)
			{
				instance = GameObject.Find("SoundManager").GetComponent<SoundManager>();
			}

			return instance;
		}
	}

	public void toggleSpinSound()
	{
		if(spinSound.isPlaying) spinSound.Stop();
		else spinSound.Play();
	}

	public void playSpinStopSound()
	{
		spinStopSound.Play();
	}

	public void playCashOutSound()
	{
		cashOutSound.Play();
	}
}
