/*
 * Plays the 3-2-1-GO start countdown. changeFrame plays the clip for "3", "2", "1" or "GO" and
 * swaps the visible label, and GO sets GameManager.gameBegin; any other name does nothing. readyGo
 * hides the start UI, unpauses the game and sets gameStartFinished, which Awake clears. Clips play
 * through an AudioSource added in Awake and are skipped when Global.soundOpen is false.
 */
using System.Timers;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FrameAnimation : MonoBehaviour
{
	public AudioClip three;
	public AudioClip two;
	public AudioClip one;
	public AudioClip go;
	public GameObject startUI;

	private AudioSource sound;

	public GameObject label3;
	public GameObject label2;
	public GameObject label1;
	public GameObject labelGo;

	// Use this for initialization
	void Awake()
	{
		// Added at runtime and set not to loop, so each clip plays once per call.
		sound = this.gameObject.AddComponent<AudioSource>();
		sound.loop = false;
		sound.playOnAwake = false;
		GameManager.gameStartFinished = false;
	}

	public void changeFrame(string spriteName) {
		// Each step hides only the label before it, so the frames must arrive in order 3, 2, 1,
		// GO, or an earlier label stays visible.
		if (spriteName == "3") {            
			playSound(three);
			label3.SetActive (true);

		} else if (spriteName == "2") {
			playSound(two);
			label3.SetActive (false);
			label2.SetActive (true);
		
		} else if (spriteName == "1") {
			playSound(one);
			label2.SetActive (false);
			label1.SetActive (true);

		} else if (spriteName == "GO") {
			playSound(go);
			label1.SetActive (false);
			labelGo.SetActive (true);
			GameManager.gameBegin = true;
		}
	}

	public void readyGo()
	{
		startUI.SetActive(false);
		GameManager.isPaused = false;
		GameManager.gameStartFinished = true;
	}

	private void playSound(AudioClip clip)
	{
		if(!Global.soundOpen) return;
		sound.clip = clip;
		sound.Play();
	}
}
