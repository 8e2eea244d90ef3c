/*
 * Walks every level group listed in a levels XML asset and captures one screenshot per level.
 * SetBot counts the level elements of each group and stores the group's type and key with a
 * counter starting at 1. It then starts a coroutine that goes through the groups in turn. For each
 * level it waits for the field to show, sets the level keys and stored progress, loads the level,
 * waits the configured delay and saves a capture to a path built from settings. Each shot
 * coroutine is awaited, so levels are processed one at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;

public class ScreenshotBot : MonoBehaviour
{
    private ScreenshotBotSettings settings;
    /// <summary>
    /// Each value is one past the group's level count and serves as the exclusive upper bound for
    /// the key's level counter.
    /// </summary>
    private Dictionary<AdditionalMatch3Data, int> match3Levels = new Dictionary<AdditionalMatch3Data, int>();

    public void SetBot(ScreenshotBotSettings settings)
    {
        match3Levels.Clear();

        this.settings = settings;
        TextAsset levelAsset = settings.match3LevelsXml;
        MemoryStream stream = new MemoryStream(levelAsset.bytes);
        using (XmlReader reader = XmlReader.Create(stream))
        {
            reader.MoveToContent();
            while (reader.ReadToFollowing("LevelGroup"))
            {
                string type = reader.GetAttribute("type");
                string key = reader.GetAttribute("key");
                int levelCount = 0;
                
                // The subtree reader keeps the count inside the current LevelGroup.
                XmlReader subTreeReader = reader.ReadSubtree();
                while (subTreeReader.ReadToFollowing("LevelData"))
                {
                    XmlReader subTreeReader2 = subTreeReader.ReadSubtree();
                    while (subTreeReader2.ReadToFollowing("level"))
                    {
                        levelCount++;
                    }
                }
                
                AdditionalMatch3Data match3Data = new AdditionalMatch3Data();
                match3Data.key = key;
                // Enum.Parse throws if the type attribute is not a Match3Type name.
                match3Data.t = (Match3Type) Enum.Parse(typeof(Match3Type), type);
                match3Data.l = 1;
                
                // A group with 3 level elements is stored with 4, so GetScreens shoots levels 1, 2
                // and 3.
                match3Levels.Add(match3Data, levelCount + 1);
            }
        }

        foreach (KeyValuePair<AdditionalMatch3Data, int> match3Level in match3Levels)
        {
            Debug.Log("maxLevel: " + match3Level.Value + " data: " + match3Level.Key.t + " key: " + match3Level.Key.key);
        }

        StartCoroutine(GetScreens());
    }

    private IEnumerator GetScreens()
    {
        foreach (KeyValuePair<AdditionalMatch3Data, int> match3Data in match3Levels)
        {
            // The counter lives on the key object itself and is advanced after each shot.
            while (match3Data.Key.l < match3Data.Value)
            {
                yield return StartCoroutine(MakeScreenShot(match3Data.Value, match3Data.Key.l, match3Data.Key.t, match3Data.Key.key));
                match3Data.Key.l++;
            }
        }
    }

    private IEnumerator MakeScreenShot(int maxLevel, int level, Match3Type match3Type, string match3Key)
    {
        // Seeding before every shot makes UnityEngine.Random calls, including the A/B variant
        // pick, repeat from run to run; -1 keeps them unseeded.
        if (settings.randomSeed > -1)
        {
            UnityEngine.Random.InitState(settings.randomSeed);
        }

        // ждем показа поля
        yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

        try
        {
            if (level < maxLevel)
            {
                LevelLoadController.SetLevelKeys(
                    match3Type,
                    match3Key,
                    level);

                // Stored progress is set to the same level, updating the matching entry or adding
                // one.
                var progress = MonoSingleton<StorageController>.Instance.Progress;
                {
                    AdditionalMatch3Data progressData = progress.additionalMatch3Levels.Find(
                        x => x.t == match3Type && x.key == match3Key);
                    if (progressData != null)
                    {
                        progressData.l = level;
                    }
                    else
                    {
                        progress.additionalMatch3Levels.Add(new AdditionalMatch3Data
                        {
                            t = match3Type,
                            key = match3Key,
                            l = level
                        });
                    }
                }

                LevelLoadController.LoadLevel(level);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            // A failed load logs the exception and skips the capture for this level.
            yield break;
        }

        yield return new WaitForSeconds(settings.delayBetweenScreens);

        string fileName = LevelLoadController.GetFileName(level, match3Key);
        // The path format receives {0} file name, {1} type, {2} key and {3} level number.
        Debug.Log(string.Format(settings.path, fileName, match3Type, match3Key, level));
        Application.CaptureScreenshot(string.Format(settings.path, fileName, match3Type, match3Key, level));
    }
}
