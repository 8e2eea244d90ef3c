/*
 * Scene-side view of a Building. It enables the child skin whose object name matches the requested
 * skin and switches craft-stage children the same way. It also plays matching transition
 * animations and keeps the building's status icon in the UI icons container in step with the
 * parent's state. Pointer events are forwarded to the parent Building. Parent must be set before
 * UpdateSkin runs, because UpdateSkin reads Parent.CurrentState; Building.SetGameObject sets it
 * first.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingGameObject : MonoBehaviour
{
    private Building _parent;

    public Building Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            _parent = value;
            // Icons are shown only when an attach point is assigned, since UnityEngine.Object
            // converts to false when missing.
            _showIcons = (GetIconAttachPoint());
        }
    }

    public string buildingName;
    public GameObject[] buildingSkins;
    public GameObject[] buildingCraftStages;
    public Transform iconAttachPoint;
    public GameObject[] goTransitions;

    protected bool _showIcons = false;

    public UIBuildingIconsContainer IconsContainer
    {
        get
        {
            return UIMainController.Instance
                                    .GetWindow<UIGameWindow>("GameUI")
                                    .iconsContainer;
        }
    }


    public Transform GetIconAttachPoint()
    {
        return iconAttachPoint;
    }

    /// <summary>
    /// Moves the camera to the icon attach point; without one, it logs an error and leaves the
    /// camera alone.
    /// </summary>
    public void AimCamera()
    {
        CameraController controller = CameraController.Instance;
        if(GetIconAttachPoint() == null)
        {
            Debug.LogErrorFormat("IconAttachPoint is null in building object: {0}", buildingName);
            return;
        }
        controller.MoveCameraByTargetPosition(GetIconAttachPoint().position, controller.defaultLerpValue);
    }

    public void OnBuildingPress(PointerEventData e)
    {
        if(Parent != null)
        {
            Parent.StartBuildingCustomize();
        }
    }

    public void OnBuildingClick(PointerEventData e)
    {
        if (Parent != null)
        {
            Parent.OnBuildingClick();
        }
    }

    /// <summary>
    /// Matches by exact GameObject name, so every other skin is disabled and null entries are
    /// skipped. The active skin's state sub-objects are also updated, and a None transition plays
    /// no animation.
    /// </summary>
    public virtual void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (GameObject o in buildingSkins)
        {
            if (o == null) continue;
            bool skinActive = skinName.Equals(o.name);
            o.SetActive(skinActive);
            if (skinActive)
            {
                var skinData = o.GetComponent<BuildingSkinGameObject>();
                if (skinData != null)
                {
                    skinData.UpdateByState(Parent.CurrentState);
                }
            }
        }

        if (transitionType != BuildingTransitionType.None)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }

        if(_showIcons)
        {
            UpdateIcon();
        }
    }

    /// <summary>
    /// Building and WaitingForButton each get their own icon; every other state removes the icon.
    /// </summary>
    public void UpdateIcon()
    {
        switch (Parent.CurrentState)
        {
            case Building.State.Building:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.BuildingState);
                break;
            case Building.State.WaitingForButton:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.WaitingForButton);
                break;
            default:
                IconsContainer.RemoveBuildingIcon(Parent);
                break;
        }
    }

    /// <summary>
    /// Uses the same name match as UpdateSkin, but without state sub-objects, transitions or icons.
    /// </summary>
    public virtual void UpdateCraft(string craftStageName)
    {
        foreach (GameObject o in buildingCraftStages)
        {
            if (o == null) continue;
            bool skinActive = craftStageName.Equals(o.name);
            o.SetActive(skinActive);
        }
    }

    protected void AnimateBuildingTransition(BuildingTransitionType transitionType, Building.State newState, string newSkin)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(String.Format("ANIMATE BUILDING TRANSITION {0} {1} {2} {3}",
                    buildingName, newState, newSkin, transitionType)); 
        }

        // A transition object may carry several animation components, and each one decides through
        // ShouldPlay whether it plays.
        for (int i = 0; i < goTransitions.Length; ++i)
        {
            if (goTransitions[i] == null) continue;
            BuildingTransitionAnimation[] transitionScripts = goTransitions[i].GetComponents<BuildingTransitionAnimation>();
            foreach (BuildingTransitionAnimation transitonScript in transitionScripts)
            {
                if (transitonScript.ShouldPlay(transitionType, newState, newSkin))
                {
                    transitonScript.PlayAnimation();
                }
            }
        }
    }
}
