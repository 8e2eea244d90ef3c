/*
 * Spawns a character by way of a box prefab. Start instantiates and turns the box, and the
 * character is created only when the box's SpawnBox raises OnComplete, which is also when the
 * action finishes. ForceFinish skips the wait by unhooking that handler and creating the character
 * at once.
 */
using CharacterSystem;
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;

public class ActionAddCharacterWithBox : ActionBase
{

	public string characterPrefabName;
	public Vector3 characterPosition;
	public int direction;
	public string characterName;
	public string boxName;

	/// <summary>
	/// Set by AddBox. ForceFinish uses it to unhook AddCharacter, so the character is not created a
	/// second time when the box completes later; it is still null if ForceFinish comes before
	/// Start.
	/// </summary>
	private SpawnBox spawnBox;

	public ActionAddCharacterWithBox()
	{

	}

	public override void Start()
	{
		base.Start ();
		AddBox();
	}

	public override void ForceFinish()
	{
		base.ForceFinish();
		if (spawnBox != null)
		{
			spawnBox.OnComplete -= AddCharacter;
		}
		AddCharacter();
	}

	private void AddBox()
	{
		var boxPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("characters", "Characters", boxName, "prefab", true);
		var box = UnityEngine.Object.Instantiate(boxPrefab);
		box.transform.position = new Vector3(characterPosition.x, characterPosition.y, characterPosition.z);
		
		// A direction of -1 leaves the box with the prefab's own rotation.
		if (direction != -1)
			box.transform.rotation = Quaternion.Euler(0f, MovementController.GetAngleFromDirection(direction), 0f);

		spawnBox = box.GetComponent<SpawnBox>();
		spawnBox.OnComplete += AddCharacter;
	}

	private void AddCharacter()
	{			
		string characterPrefab = characterPrefabName;
		if (string.IsNullOrEmpty(characterPrefabName))
		{
			characterPrefab = characterName;
		}
		MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterPrefab, new Vector3(characterPosition.x, characterPosition.y, characterPosition.z), Vector3.zero, true);

		BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
		// With no character by that name the method returns before Finish, so the action is not
		// completed here.
		if (character == null)
			return;

		MainCharacterAI characterAI = character.CharacterAI;
		if (characterAI != null)
		{

			characterAI.Pause(true);
			character.MovementController.SetIgnoreWaypoints(true);
		}

		if (character.MovementController != null)
		{
			character.MovementController.SetDirectionImmediate(direction);
		}

		// save to cache
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.AddCharactersInCache(character);

		Finish();
	}
}
