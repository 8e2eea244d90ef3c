/*
 * Asset listing named audio entries, read either by exact name or picked at random.
 */
using UnityEngine;
using System.Linq;
using System;

[CreateAssetMenu(menuName = "AudioContainer")]
public class AudioContainer : ScriptableObject
{
	public AudioData[] audio;

	public AudioClip GetClip(string name)
	{
		// When no entry matches, FirstOrDefault returns a default AudioData, so the result is a
		// null clip.
		return GetAudioData(name).clip;
	}

	public AudioData GetAudioData(string name)
	{
		return audio.FirstOrDefault(e => e.name == name);
	}
	
	public AudioClip GetRandomClip()
	{
		return GetRandomAudioData().clip;
	}

	public AudioData GetRandomAudioData()
	{
		// The integer Range excludes its upper bound, so the index runs from 0 to Length-1.
		return audio[UnityEngine.Random.Range(0, audio.Length)];
	}
}

[Serializable]
public struct AudioData
{
	public string name;
	public AudioClip clip;
	public float volumeScale;

	public AudioData(AudioClip _clip)
	{
		this.clip = _clip;
		this.name = _clip.name;
		// A new entry plays at full volume until its scale is changed.
		this.volumeScale = 1f;
	}
}
