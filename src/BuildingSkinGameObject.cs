/*
 * Toggles three optional child objects of a skin so the one matching the building state is active:
 * under construction, waiting for the button, or built for any other state.
 */
using UnityEngine;

public class BuildingSkinGameObject : MonoBehaviour
{
    public GameObject goBuildingState;
    public GameObject goWaitingForButtonState;
    public GameObject goBuildState;

    public void UpdateByState(Building.State buildingState)
    {
        switch(buildingState)
        {
            case Building.State.Building:
                // The other two objects are turned off before the chosen one is turned on.
                SetActiveSafely(goWaitingForButtonState, false);
                SetActiveSafely(goBuildState, false);
                SetActiveSafely(goBuildingState, true);
                break;
            case Building.State.WaitingForButton:
                SetActiveSafely(goBuildingState, false);
                SetActiveSafely(goBuildState, false);
                SetActiveSafely(goWaitingForButtonState, true);
                break;
            default:
                SetActiveSafely(goBuildingState, false);
                SetActiveSafely(goWaitingForButtonState, false);
                SetActiveSafely(goBuildState, true);
                break;
        }
    }

    /// <summary>
    /// Null fields are skipped, so a skin may omit any of the three objects.
    /// </summary>
    private void SetActiveSafely(GameObject go, bool value)
    {
        if (go != null)
        {
            go.SetActive(value);
        }
    }
}
