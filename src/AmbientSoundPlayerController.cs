/*
 * Switches between two ambient AudioSource objects by turning their GameObjects on and off. In
 * Awake it subscribes to the SceneLoader scene-change event. Entering "CityMajor" enables this
 * component and the training source, and any other scene disables both sources and the component.
 * While the component is enabled, Update picks a source each frame from the current quest
 * chapter's LocationIndex. When sound is off or there is no current chapter, the sources keep
 * whatever state they already have.
 */
using UnityEngine;

using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Assets.Scripts.Quests;

public class AmbientSoundPlayerController : MonoBehaviour
{
	[System.Serializable]
	public class AmbientSoundPlayer
	{
		public AudioSource source;
		public AudioMixerSnapshot snaphot;
	}

	private AudioContainer ambientSounds;
    
	enum AmbientType
	{
		None,
		Music,
		AmbientSound
	}

	public float transitionDuration;

	private string _activeSceneName;

	private AmbientType _currentAmbientType;
	private float _nextSwapTime;

	[SerializeField]
	private AudioSource trainingLocation;

	[SerializeField]
	private AudioSource firstLocation;
	
	public static string AMBIENT_AUDIO_CONTAINER = "AmbientAudioContainer";

	private void Awake()
	{
		MonoSingleton<SceneLoader>.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
	}

	private void Update()
	{
		if (!MonoSingleton<QuestSystem>.HasInstance)
		{
            return;
		}

		// Returns early and leaves both sources as they are, so muting sound does not switch them
		// off.
		if (!MonoSingleton<AudioManager>.Instance.IsSoundOn() || MonoSingleton<QuestSystem>.Instance.GetCurrentChapter() == null)
		{	
			return;
		}
        
		// The two conditions pick exactly one source for any index of 0 or above. For example,
		// LocationIndex 2 turns the training source off and the first-location source on.
		trainingLocation.gameObject.SetActive(MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().LocationIndex == 0);
		firstLocation.gameObject.SetActive(MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().LocationIndex > 0);
	}
	
	public void PlayAmbient()
	{
		if (!MonoSingleton<AudioManager>.Instance.IsSoundOn())
		{
			return;
		}
		
		try
		{
			trainingLocation.gameObject.SetActive(true);
			firstLocation.gameObject.SetActive(false);
			// Enabling the component lets Update run and keep the choice in line with later
			// chapter changes.
			this.enabled = true;
		}
		catch (System.Exception ex)
		{
			// On failure it shuts the sources off and detaches from scene changes before
			// rethrowing, so no later scene event re-enables it.
			StopAmbient();
			MonoSingleton<SceneLoader>.Instance.OnSceneChanged -= SceneManager_activeSceneChanged;
			throw ex;
		}
	}
	
	public void StopAmbient()
	{
		trainingLocation.gameObject.SetActive(false);
		firstLocation.gameObject.SetActive(false);
		this.enabled = false;
	}
    
	void SceneManager_activeSceneChanged(string arg0, string arg1)
	{
		// The second argument is treated as the name of the newly active scene.
		this._activeSceneName = arg1;

		if ("CityMajor".Equals(this._activeSceneName))
		{
			PlayAmbient();
		}
		else
		{
			StopAmbient();
		}
	}

}
