/*
 * Each time it is enabled, spawns the named character through GameController at this object's
 * position and rotation, and destroys that character when disabled.
 */
using UnityEngine;
using CharacterSystem;

public class CharacterLocationAsset : MonoBehaviour
{
	public string characterName;

	protected BaseCharacter m_Character;

	public void OnEnable()
	{
        // No spawn happens while the bundle loader singleton is missing.
        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            return;
        }

		m_Character = MonoSingleton<GameController>.Instance.InstantiateCharacter (characterName, transform.position, transform.eulerAngles);

		if (ResourceManager.GetGeneralSettings().DebugMode) 
		{
			Debug.LogFormat ("Spawn {0}", m_Character.characterName);
		}
	}

	public void OnDisable()
	{
		if (m_Character != null) 
		{
			Destroy(m_Character.gameObject);
		}
	}
}
