/*
 * Keeps a scene stocked with passers from a database asset. Start schedules the minimum count, and
 * every removed passer schedules a replacement after a random delay. SpawnCharacter enforces the
 * maximum and allows at most one live character per name, retrying later on a duplicate or when no
 * passer's conditions hold. OnDestroy removes all spawned characters and blocks later spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using CharacterSystem;
using Passers;

public class PassersController : MonoBehaviour
{
    public string dataBaseName;
    protected Passers.PassersDataBase dataBase;
    public int currentCount;

    private Dictionary<string, BaseCharacter> _characters = new Dictionary<string, BaseCharacter>();

    void Start()
    {
        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
            return;

        dataBase = MonoSingleton<AssetBundlesLoader>.Instance.GetPasserDataBase(dataBaseName) as PassersDataBase;
        
        // The float minimum is truncated: 2.7, for example, schedules two spawns, each with its
        // own random delay.
        SpawnCharacterWithDelay((int)dataBase.countOnScene.min);
    }

    private bool isDestroy;

    void OnDestroy()
    {
        foreach (var item in _characters)
        {
            if (MonoSingleton<GameController>.HasInstance)
            {
                MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(item.Key);
            }
            else
            {
                Destroy(item.Value.gameObject);
            }
        }

        // Any SpawnCharacter call that arrives after destruction returns at once.
        isDestroy = true;
    }
    
    public void OnRemoveCharacter(BaseCharacter character)
    {
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);
        }

        SpawnCharacterWithDelay();

        currentCount--;
    }

    public void SpawnCharacter(PassersData data)
    {
        BaseCharacter character = null;
        string name = data.GetRandomSpawnPosition().name;
        var point = PathfinderManager.Instance.ZonePathfinder(data.zone).GetNamedPoint(name);
        MonoSingleton<GameController>.Instance.CreateCharacterInScene(data.characterName, point, Vector3.zero, out character, true);
        character.MovementController.Zone = data.zone;
        character.OnRemoveCharacter += OnRemoveCharacter;

        character.CharacterAI.passerData = data;

        // Dictionary.Add throws if this name is already present; the parameterless overload checks
        // for that first.
        _characters.Add(data.characterName, character);
        currentCount++;
    }

    public void SpawnCharacter()
    {
        if (isDestroy)
        {
            return;
        }
        
        // With a max of 4, spawning stops once four are counted.
        if (currentCount >= dataBase.countOnScene.max)
            return;

        PassersData data = dataBase.GetRandomPasserData();
        
        if (data != null)
        {
            var name = data.characterName;

            if (_characters.ContainsKey(name))
            {
                SpawnCharacterWithDelay();
                return;
            }

            SpawnCharacter(data);
        }
        else
        {
            // No passer passed its conditions in ten draws, so the retry waits ten times longer,
            // e.g. 10 to 30 for a delay range of 1 to 3.
            SpawnCharacterWithDelayX10();
        }
    }
    
    public void SpawnCharacterWithDelay()
    {
        var delay = dataBase.delay.GetRandom();
        InvokeHelper.Invoke(SpawnCharacter, delay);
    }

    public void SpawnCharacterWithDelayX10()
    {
        var delay = dataBase.delay.GetRandom() * 10;
        InvokeHelper.Invoke(SpawnCharacter, delay);
    }

    public void SpawnCharacterWithDelay(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var delay = dataBase.delay.GetRandom();
            InvokeHelper.Invoke(SpawnCharacter, delay);
        }
    }
}
