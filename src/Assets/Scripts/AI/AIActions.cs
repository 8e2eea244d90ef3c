/*
 * Pool of the action sets that characters have taken on during play (MainCharacterAI.AddActionStage
 * with cache), by character name and in the order they were added. When a character is created
 * again, for example after a scene change, ReplayActions gives it back the same sets.
 */
using System.Collections.Generic;

namespace Assets.Scripts.AI
{
    public class AIActions
    {
        private readonly Dictionary<string, List<string>> _pool = new Dictionary<string, List<string>>();

        /// <summary>
        /// Remembers the set at path for the character; a set already pooled for it is not added
        /// twice.
        /// </summary>
        public void AddActionsToPool(string characterName, string path)
        {
            List<string> paths;
            if (!_pool.TryGetValue(characterName, out paths))
            {
                paths = new List<string>();
                _pool.Add(characterName, paths);
            }
            if (!paths.Contains(path))
            {
                paths.Add(path);
            }
        }

        public List<string> GetActions(string characterName)
        {
            List<string> paths;
            return _pool.TryGetValue(characterName, out paths) ? new List<string>(paths) : new List<string>();
        }

        /// <summary>
        /// Adds every pooled set of the character back to its AI, when the character is in the
        /// scene.
        /// </summary>
        public void ReplayActions(string characterName)
        {
            List<string> paths;
            if (!_pool.TryGetValue(characterName, out paths))
            {
                return;
            }
            CharacterSystem.BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (character == null || character.CharacterAI == null)
            {
                return;
            }
            foreach (string path in paths)
            {
                character.CharacterAI.AddActionStage(path);
            }
        }

        public void Clear()
        {
            _pool.Clear();
        }
    }
}
