/*
 * Arrow icon pinned to a building that reveals its images one by one over time.
 */
using UnityEngine;

public class UIBuildingArrowIcon : UIMapAttachedElement
{
    [SerializeField]
    GameObject[] _images;

    [SerializeField]
    float _stageDuaration;

    float _startTime;

    BuildingInteract _buidlingInteract;

    public void AttachToBuildingInteract(BuildingInteract buildingInteract)
    {
        // Attaching the same building again returns early, so its timing does not restart.
        if (_buidlingInteract == buildingInteract)
            return;

        gameObject.SetActive(true);

        _startTime = Time.time;

        _buidlingInteract = buildingInteract;
        Transform attachPoint = _buidlingInteract.arrowIconAttachPoint;
        if (attachPoint != null)
        {
            SetTarget(_buidlingInteract.arrowIconAttachPoint, Vector3.zero);
        }
        else
        {
            // Without an attach point the icon sits on the building's box collider center, so that
            // building needs a BoxCollider.
            SetTarget(_buidlingInteract.transform, _buidlingInteract.GetComponent<BoxCollider>().center);
        }

        UpdateState();
    }

    public void DetachIcon()
    {
        gameObject.SetActive(false);
        _buidlingInteract = null;
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        float timeElapsed = Time.time - _startTime;
        float counter = timeElapsed / _stageDuaration;
        // The cycle has one more stage than images: 3 images at 0.5 s per stage, 1.7 s gives stage
        // 3 with all shown, and 2.0 s gives 4 % 4 = 0 with none.
        int counterModulo = Mathf.FloorToInt(counter) % (_images.Length + 1);

        for (int i = 0; i < _images.Length; i++)
        {
            _images[i].gameObject.SetActive(i < counterModulo);
        }
    }
}
