/*
 * Saves scene characters as name, prefab name, idle AI flag, position and rotation, and respawns
 * any that are missing. LoadAllCharacters rebuilds the list from all of GameController's
 * characters. Update refreshes only the entries already in the list. Apply creates the characters
 * whose name is absent or null in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterData : BaseData
{
    [Serializable]
    public class SCharacter
    {
        public string CharacterName;
        public string PrefabName;
        public bool IdleEnabled;
        public Vector3 Position;
        public Vector3 Rotation;
    }

    public List<SCharacter> сharacters = new List<SCharacter>();

    public CharacterData() : base()
    {
    }

    public override void Update()
    {
       // Characters not already in the list are not added here; LoadAllCharacters does that.
       for (int i = 0; i < сharacters.Count; i++)
       {
           var saveCharacter = сharacters[i];
           var gameCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(saveCharacter.CharacterName);
           UpdateSaveCharacterByGameCharacter(saveCharacter, gameCharacter);
       }
    }

    public void UpdateSaveCharacterByGameCharacter(SCharacter saveCharacter, CharacterSystem.BaseCharacter gameCharacter)
    {
        // When no character is found, the saved entry keeps its previous values.
        if (gameCharacter == null)
            return;

        saveCharacter.Position = gameCharacter.GetPosition();
        saveCharacter.Rotation = gameCharacter.GetRotation();

        // Idle counts as enabled only when the character has an AI and that AI is enabled.
        var idleEnabled = gameCharacter.CharacterAI != null && gameCharacter.CharacterAI.IsEnabled;
        saveCharacter.IdleEnabled = idleEnabled;
        // The game object's name is stored as the prefab name that Apply later spawns from.
        saveCharacter.PrefabName = gameCharacter.gameObject.name;

        saveCharacter.CharacterName = gameCharacter.characterName;
    }

    public void LoadAllCharacters()
    {
        сharacters.Clear();

        var allCharacters = MonoSingleton<GameController>.Instance.GetAllCharacters();
       
        foreach(var km in allCharacters)
        {            
            // Null entries in the character map are skipped.
            if (km.Value == null)
                continue;

            var newSaveCharacter = new SCharacter();

            UpdateSaveCharacterByGameCharacter(newSaveCharacter, km.Value);

            сharacters.Add(newSaveCharacter);
        }
    }

    public override void Apply()
    {
        var allCharacters = MonoSingleton<GameController>.Instance.GetAllCharacters();

        for (int i = 0; i < сharacters.Count; i++)
        {
            var saveCharacter = сharacters[i];

            // Characters already present and non-null are left alone; only missing ones are
            // spawned.
            if (allCharacters.ContainsKey(saveCharacter.CharacterName) && allCharacters[saveCharacter.CharacterName] != null)
                continue;

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("Spawning {0}", saveCharacter.CharacterName);
            }

            string prefabName = saveCharacter.PrefabName;
            // An empty saved prefab name falls back to the character name, so such an entry spawns
            // the prefab named after the character.
            if (string.IsNullOrEmpty(saveCharacter.PrefabName))
            {
                prefabName = saveCharacter.CharacterName;
            }
            MonoSingleton<GameController>.Instance.CreateCharacterInScene(prefabName, saveCharacter.Position, saveCharacter.Rotation, saveCharacter.IdleEnabled);  
        }
    }  
}
