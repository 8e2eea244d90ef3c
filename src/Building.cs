/*
 * Model of one building's construction and customization. It tracks a State and a current skin
 * name, and resolves the displayed BuildingSkinOption from two dictionaries: progress skins and
 * customization options. ReadFromBuildingData fills these dictionaries and has to run before the
 * skin lookups, which index them without null checks. Quest and timer code drives the state
 * through StartTimedBuild, BuildTimerTimeout, FinishTimedBuild and StepProgress. Each skin change
 * goes through CurrentSkin, which keeps the previous name in LastSkin, and is then pushed to the
 * attached BuildingGameObject. Purchases spend coins, mark the option purchased and save storage.
 * Clicks open a speed-up popup or complete the parent quest, depending on state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

using BuildingSettingsSpace;

public class Building
{
    public enum State
    {
        Default,
        Progress,
        Building,
        WaitingForButton,
        Built,
        Customizeable
    }

    public string buildingName;
    public BuildingGameObject Object;

    public Dictionary<string, BuildingSkinOption> SkinOptions;
    public Dictionary<string, BuildingSkinOption> SkinProgress;

    public BuildingSkinOption DefaultSkin;

    public Quest Parent;

    //currentState
    private State _currentState;
    /// <summary>
    /// Read-only from outside; the state changes only through the methods below.
    /// </summary>
    public State CurrentState
    {
        get { return _currentState; }
    }

    //currentSkin
    protected string LastSkin
    {
        get;
        set;
    }

    private string _currentSkin;
    public string CurrentSkin
    {
        get { return _currentSkin; }
        // The old value is kept in LastSkin before overwriting, so ChangeToLastSkin can restore
        // it; SetInitialSkin also goes through here and updates LastSkin.
        set
        {
            LastSkin = _currentSkin;
            _currentSkin = value;
        }
    }

    public void SetInitialState(State state)
    {
        _currentState = state;
    }

    /// <summary>
    /// Only names that exist as progress skins move the building to Built; any other name is
    /// ignored.
    /// </summary>
    public void StepProgress(string name)
    {
        if (SkinProgress.ContainsKey(name))
        {
            _currentState = State.Built;
            ChangeProgressSkin(name);
        }
    }

    public void StepCraftStage(string name)
    {
        ChangeCraftStage(name);
    }

    /// <summary>
    /// The refresh uses a Progress transition, and the camera aims only when a game object is
    /// attached.
    /// </summary>
    public void BuildTimerTimeout(bool timerSkipped = false)
    {
        _currentState = State.WaitingForButton;
        UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        if(Object != null)
        {
            Object.AimCamera();
        }
    }

    public void StartTimedBuild(Quest parent)
    {
        Parent = parent;
        _currentState = State.Building;
    }

    /// <summary>
    /// Example: if the current skin is a customization option, the building becomes Customizeable;
    /// a progress skin name leaves it Built.
    /// </summary>
    public void FinishTimedBuild()
    {
        if (SkinOptions.ContainsKey(CurrentSkin))
        {
            _currentState = State.Customizeable;
        }
        else
        {
            _currentState = State.Built;
        }
    }

    public void Build()
    {
        _currentState = State.Built;
    }

    public void MakeCustomizeable()
    {
        _currentState = State.Customizeable;
    }

    /// <summary>
    /// Takes the first entry the dictionary enumerates; LINQ First throws InvalidOperationException
    /// when SkinOptions is empty.
    /// </summary>
    public BuildingSkinOption GetDefaultCustomizeSkin()
    {
        return SkinOptions.First().Value;
    }

    public void SetInitialSkin(string skinName)
    {
        CurrentSkin = skinName;
    }

    public void ChangeProgressSkin(string skinName)
    {
        if (SkinProgress.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        }
    }

    public void ChangeCraftStage(string stageName)
    {
        UpdateGameObjectCraftStage(stageName);
    }

    /// <summary>
    /// Sets the state before applying the skin so the customization lookup is used; if LastSkin is
    /// not a customization option, the state still changes but the skin stays.
    /// </summary>
    public void ChangeToLastSkin()
    {
        MakeCustomizeable();
        ChangeCustomizeSkin(LastSkin);
    }

    /// <summary>
    /// Names that are not customization options are ignored, and the state and the shown skin stay
    /// unchanged.
    /// </summary>
    public void ChangeCustomizeSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (SkinOptions.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(transitionType);
        }
    }

    /// <summary>
    /// Picks a dictionary by state. Progress and Built use progress skins, Customizeable uses
    /// options, and the two in-construction states try progress first, then options. Default state
    /// or an unknown name falls back to DefaultSkin.
    /// </summary>
    public BuildingSkinOption GetCurrentBuildingSkin()
    {
        switch (CurrentState)
        {
            case State.Progress:
            case State.Built:
                if (SkinProgress.ContainsKey(CurrentSkin))
                    return SkinProgress[CurrentSkin];
                break;
            case State.Customizeable:
                if (SkinOptions.ContainsKey(CurrentSkin))
                    return SkinOptions[CurrentSkin];
                break;
            case State. Building:
            case State.WaitingForButton:
                if (SkinProgress.ContainsKey(CurrentSkin))
                    return SkinProgress[CurrentSkin];
                if (SkinOptions.ContainsKey(CurrentSkin))
                    return SkinOptions[CurrentSkin];
                break;
        }
        return DefaultSkin;
    }

    /// <summary>
    /// Unlike BuyCustomiazation, this marks the option purchased and applies it right away with the
    /// FreeCustomization transition before saving.
    /// </summary>
    public void GetFreeCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) return;

        skinOption.Purchased = true;

        ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FreeCustomization);

        StorageController.Instance.SaveAll(false);
    }

    /// <summary>
    /// Coins are spent before Purchased is set, so a failed spend leaves the option unpurchased; a
    /// purchase does not apply the skin, which is left to TryUpdateCustomization.
    /// </summary>
    public bool BuyCustomiazation(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) return false;

        if (!GameController.Instance.TrySpendCoins(skinOption.Price))
        {
            return false;
        }

        CommonEventsSender.CoinsSpent(skinOption.BuildingId,
                                      "location",
                                      "customization",
                                      skinOption.Price);
        skinOption.Purchased = true;

        StorageController.Instance.SaveAll(false);

        return true;
    }

    /// <summary>
    /// Applies only options already marked purchased, using the FromCustomize transition, then
    /// saves.
    /// </summary>
    public bool TryUpdateCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) return false;

        if (!skinOption.Purchased) return false;

        ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FromCustomize);

        StorageController.Instance.SaveAll(false);

        return true;
    }

    public bool IsDefaultState()
    {
        return CurrentState == State.Default;
    }

    /// <summary>
    /// Counts Customizeable as built as well, while IsBuilded accepts only Built.
    /// </summary>
    public bool IsBuilt()
    {
        return CurrentState == State.Built || CurrentState == State.Customizeable;
    }

    /// <summary>
    /// Links the building and its object both ways before refreshing, because the object reads
    /// Parent.CurrentState while updating its skin.
    /// </summary>
    public void SetGameObject(BuildingGameObject o)
    {
        Object = o;
        o.Parent = this;
        UpdateGameObjectCurrentSkin();
    }

    public bool IsCustomizable()
    {
        return CurrentState == State.Customizeable;
    }

    public bool IsBuilded()
    {
        return CurrentState == State.Built;
    }

    public bool InBuilding()
    {
        return CurrentState == State.Building || CurrentState == State.WaitingForButton;
    }

    public void StartBuildingCustomize()
    {
        if (IsCustomizable())
        {
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
                .OpenCustomizeBuildingWindow(this, x => { });
        }
    }

    /// <summary>
    /// During Building, a click with a parent quest opens the speed-up popup; during
    /// WaitingForButton, it completes that quest; other states ignore clicks.
    /// </summary>
    public void OnBuildingClick()
    {
        switch(CurrentState)
        {
            case State.Building:
                if(Parent != null)
                {
                    UISpeedUpPopup speedUpPopup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
                    speedUpPopup.OpenPopup(x => { }, Parent);
                }
                break;
            case State.WaitingForButton:
                if(Parent != null)
                {
                    Parent.Complete();
                }
                break;
        }
    }


    public void UpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        UpdateGameObjectSkin(GetCurrentBuildingSkin().Name, transitionType);
    }

    /// <summary>
    /// Does nothing when no object is attached or the name is null or empty.
    /// </summary>
    public void UpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (Object != null && !string.IsNullOrEmpty(skinName))
        {
            Object.UpdateSkin(skinName, transitionType);
        }
    }

    public void UpdateGameObjectCraftStage(string stageName)
    {
        if (Object != null && !string.IsNullOrEmpty(stageName))
        {
            Object.UpdateCraft(stageName);
        }
    }

    /// <summary>
    /// Existing dictionaries are cleared rather than replaced, so rereading data swaps their
    /// contents and every option starts unpurchased.
    /// </summary>
    public bool ReadFromBuildingData(BuildingSettingsSpace.BuildingData data)
    {
        if (SkinOptions == null)
        {
            SkinOptions = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinOptions.Clear();
        }

        if (SkinProgress == null)
        {
            SkinProgress = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinProgress.Clear();
        }

        for (int i = 0; i < data.steps.Count; ++i)
        {
            BuildingSettingsSpace.BuildingData.StepData step = data.steps[i];

            BuildingSkinOption skinOption = new BuildingSkinOption();

            skinOption.BuildingId = buildingName;
            skinOption.Name = step.name;
            skinOption.BackofficeId = step.backofficeId;
            skinOption.Price = step.customizationData.price;
            skinOption.UISprite = step.customizationData.sprite;
            skinOption.Purchased = false;
            skinOption.status = step.status;

            switch (step.stepType)
            {
                case BuildingSettingsSpace.BuildingData.StepData.StepType.@default:
                    // When several steps are of default type, the last one read becomes
                    // DefaultSkin.
                    DefaultSkin = skinOption;
                    break;
                case BuildingSettingsSpace.BuildingData.StepData.StepType.progress:
                    // Dictionary.Add throws ArgumentException if two steps of the same kind share
                    // a name.
                    SkinProgress.Add(skinOption.Name, skinOption);
                    break;
                case BuildingSettingsSpace.BuildingData.StepData.StepType.final:
                // Final steps and any other step type become customization options.
                default:
                    SkinOptions.Add(skinOption.Name, skinOption);
                    break;
            }
        }

        // Shows the default skin rather than the state-based skin; DefaultSkin must have been set
        // by a default step for Name to be read. The method returns true in every case that
        // reaches here.
        UpdateGameObjectSkin(DefaultSkin.Name);

        return true;
    }

    private void OnBuildingChange(State oldState, string oldSkin, State newState, string newSkin)
    {
        Debug.Log(string.Format("{0} {1} {2} {3}", oldState, oldSkin, newState, newSkin));
    }
}
