/*
 * Each frame, derives a display state for a building area and reconfigures its interaction handler
 * only when that state changes. The inputs are which of two sets of objects are active and whether
 * the action manager is running a sequence for this area. In BuildingStart, a match-3 progress
 * counter is shown and clicks complete the first available quest. In BuildingFinish, clicks play
 * the building's animations. Area quest data is looked up through the animal area controller by
 * areaId.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

public class BuildingArea : MonoBehaviour
{
    /// <summary>
    /// None is the default of _lastState, so the first computed state always differs and triggers
    /// SetState.
    /// </summary>
    private enum BuildingAreaState
    {
        None,
        PreBuilding,
        BuildingStart,
        BuildingFinish
    }

    public string areaId;

    public GameObject[] enableOnBuildings;
    public GameObject[] disableOnBuildings;

    public GameObject counterGO;
    public BuildingInteractHandler interection;

    public TextMeshProUGUI progressCount;
    public TextMeshProUGUI count;
    public Image countLine;

    public Animation[] mainBuildingAnimations;
    public ParticleSystem[] particles;
    public InstantiateParticles dinamicParticles;

    private BuildingAreaState _lastState;
    private BuildingAreaState _currentState;

    bool _enableOnBuilding;
    bool _disableOnBuilding;

    void Update()
    {
        UpdateActivity();
    }

    /// <summary>
    /// Each flag becomes true if any listed object is active in the hierarchy; the ternary keeps a
    /// true value once set.
    /// </summary>
    private void UpdateActivity()
    {
        _enableOnBuilding = false;
        _disableOnBuilding = false;
        foreach (var el in enableOnBuildings)
        {
            _enableOnBuilding = el.activeInHierarchy ? el.activeInHierarchy : _enableOnBuilding;
        }
        foreach (var el in disableOnBuildings)
        {
            _disableOnBuilding = el.activeInHierarchy ? el.activeInHierarchy : _disableOnBuilding;
        }
        // Priority: a running action for this area, then the disable set, then the enable set.
        // Example: when both sets have active objects and no action runs, the result is
        // BuildingFinish.
        if (ActionManager.Instance.CurrentAreaId == areaId && ActionManager.Instance.IsRunning)
        {
            _currentState = BuildingAreaState.PreBuilding;
        }
        else
        if (_disableOnBuilding)
        {
            _currentState = BuildingAreaState.BuildingFinish;
        }
        else
        if (_enableOnBuilding)
        {
            _currentState = BuildingAreaState.BuildingStart;
        }
        else
        {
            _currentState = BuildingAreaState.PreBuilding;
        }
        // The counter is refreshed every frame in BuildingStart, before the change check, so its
        // texts track quest progress.
        if (_currentState == BuildingAreaState.BuildingStart)
        {
            UpdateCounterContext();
        }

        if (_lastState == _currentState) return;
        SetState(_currentState);
    }

    /// <summary>
    /// The counter is hidden on every state change, and click listeners are cleared before adding,
    /// so exactly one click action stays registered.
    /// </summary>
    private void SetState(BuildingAreaState state)
    {
        _lastState = state;
        counterGO.SetActive(false);
        switch (_lastState)
        {
            case BuildingAreaState.None:
            case BuildingAreaState.PreBuilding:
                interection.gameObject.SetActive(false);
                break;
            case BuildingAreaState.BuildingStart:
                interection.gameObject.SetActive(true);
                interection.OnClickRemoveAllListeners();
                interection.SetOnClickAction(PlayCurrentLevel);
                break;
            case BuildingAreaState.BuildingFinish:
                interection.gameObject.SetActive(true);
                interection.OnClickRemoveAllListeners();
                interection.SetOnClickAction(PlayAnimation);
                break;
        }
    }

    /// <summary>
    /// Only animations on active objects play, and particles are instantiated once for each
    /// animation played.
    /// </summary>
    private void PlayAnimation()
    {
        foreach (var animation in mainBuildingAnimations)
        {
            if (animation.gameObject.activeInHierarchy)
            {
                animation.Play();
                if (dinamicParticles != null)
                {
                    dinamicParticles.InstantiateAllAsChild();
                }
            }
        }
    }

    /// <summary>
    /// Completes the first available quest found, scanning groups in list order, then stops.
    /// </summary>
    private void PlayCurrentLevel()
    {
        AnimalAreaData data = GetAnimalAreaData();
        if (data is null) return;

        List<QuestGroup> groups = data.questPack.GetAvailableQuestGroups();
        foreach (var group in groups)
        {
            Quest quest = group.GetAvalailableQuest();
            if (quest != null)
            {
                quest.Complete(false, true);
                return;
            }
        }
    }

    /// <summary>
    /// The counter is shown only when the first group has at least one match-3 level and not all
    /// are done. Example: 3 of 8 shows "3", "/8" and a fill of 0.375.
    /// </summary>
    private void UpdateCounterContext()
    {
        AnimalAreaData data = GetAnimalAreaData();
        if (data is null) return;

        List<QuestGroup> groups = data.questPack.GetAvailableQuestGroups();
        if (groups is null || groups.Count < 1) return;

        int total = groups[0].GetTotalMatch3Levels();
        if (total < 1) return;

        int prcnt = groups[0].GetCompletedMatch3Levels();
        if (total < 1 || total <= prcnt) return;

        counterGO.SetActive(true);
        count.text = string.Format("/{0}", total);
        progressCount.text = prcnt.ToString();
        countLine.fillAmount = prcnt / (float)total;
    }

    /// <summary>
    /// Missing data logs a warning and returns null, and both callers then do nothing.
    /// </summary>
    private AnimalAreaData GetAnimalAreaData()
    {
        AnimalAreaData data;
        if (!GameController.Instance.AnimalAreaController.TryGetData(areaId, out data))
        {
            Debug.LogWarning("Didn`t find area data by area id: " + areaId);
            return null;
        }
        return data;
    }
}
