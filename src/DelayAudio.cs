/*
 * Starts this object's AudioSource at a random point within its first 60 seconds.
 */
using System;
using UnityEngine;

public class DelayAudio : MonoBehaviour {

	AudioSource audioSource;

	void Start() {
		audioSource = GetComponent<AudioSource> ();
		audioSource.time = UnityEngine.Random.Range (0f, 60f);
		audioSource.Play();
	}
}
