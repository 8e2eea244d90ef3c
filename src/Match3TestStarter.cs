/*
 * Starts a chosen match-3 level from three input fields. StartMatch3 parses the type, key and
 * level and passes them on. OnStartMatch3ButtonClick then either shows a max-level popup, or sets
 * the level on LevelLoadController, records it in saved progress, saves, clears selected boosters
 * and opens the task window.
 */
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

public class Match3TestStarter : MonoBehaviour
{
    public UnityEngine.UI.InputField match3Type;
    public UnityEngine.UI.InputField match3Key;
    public UnityEngine.UI.InputField match3Level;

    public void StartMatch3()
    {
        // Enum.Parse and int.Parse throw if the typed text does not match a type name or a whole
        // number.
        var match3Type = (Match3Engine.Match3Type) System.Enum.Parse(typeof(Match3Engine.Match3Type), this.match3Type.text);
        string match3Key = this.match3Key.text;
        int match3Level = int.Parse(this.match3Level.text);

        OnStartMatch3ButtonClick(match3Type, match3Key, match3Level);
    }

    public void OnStartMatch3ButtonClick(Match3Engine.Match3Type type, string key, int level)
    {
        var maxMatch3Level = MonoSingleton<GameController>.Instance.GetMaxMatch3Level(key, type);
        var match3Level = MonoSingleton<GameController>.Instance.GetMatch3Level(key, type);

        // The check compares the stored level for this key and type with the maximum, not the
        // level typed in.
        if (match3Level > maxMatch3Level)
        {
            var maxMatch3LevelPopup = UIMainController.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup");
            maxMatch3LevelPopup.blockType = UIMaxMatch3LevelPopup.BlockProgressType.Level;
            maxMatch3LevelPopup.OpenPopup((x) => { });
        }
        else
        {
            LevelLoadController.SetMatch3Type(type);
            LevelLoadController.SetQuestId(key);
            LevelLoadController.SetLevelNumber(level);

            // One entry per type and key: an existing one gets its level replaced, otherwise a new
            // entry is added.
            var temp = MonoSingleton<StorageController>.Instance.data.progressData.additionalMatch3Levels.Find(x => x.t == type && x.key == key);
            if (temp != null)
            {
                temp.l = level;
            }
            else
            {
                MonoSingleton<StorageController>.Instance.data.progressData.additionalMatch3Levels.Add(new AdditionalMatch3Data
                {
                    t = type,
                    key = key,
                    l = level
                });
            }

            MonoSingleton<StorageController>.Instance.SaveAll(false);

            var window = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
            // Boosters chosen earlier are cleared before the task window opens for the new level.
            MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
            window.OpenWindow();
        }
    }
}
