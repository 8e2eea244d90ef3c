/*
 * Extension helpers for UI effects. FlyToPoint builds a three-point DOTween path from one object's
 * position to another's and moves a third object along it. The two GetItemOnGameUI overloads fetch
 * target objects from the "GameUI" window, and AddOffset shifts a vector along a single axis.
 */
using DG.Tweening;
using UnityEngine;

public static class GameObjectExtensions
{
    public const float DURATION = 1.0f;
    
    public static Tween FlyToPoint(this GameObject flyObject, GameObject from, GameObject to, 
        float duration = 1f, PathType pathType = PathType.CatmullRom, PathMode pathMode = PathMode.Full3D)
    {
        var waypoints = new Vector3[3];
        
        waypoints[0] = from.transform.position;
        waypoints[2] = to.transform.position;
        // index is 1 when the start is higher than the end, which adds the whole endpoint y sum to
        // the control point's height. With s = Mathf.Sin(45f), a start y of 4 and an end y of 2
        // give y = 6 * (1 + s/2), while the reverse gives 6 * s/2.
        var index = waypoints[0].y > waypoints[2].y ? 1: 0;
        
        var x = (waypoints[0].x + waypoints[2].x) * Mathf.Sin(45f) / 2;
        var y = (waypoints[0].y + waypoints[2].y) * (index + Mathf.Sin(45f) / 2);
        // The control point takes the end point's depth.
        var z = waypoints[2].z;
        waypoints[1] = new Vector3(x, y, z);

        return flyObject.transform.DOPath(waypoints, duration, pathType, pathMode);
    }

    public static GameObject GetItemOnGameUI(this SoftCurrencyType currencyType)
    {
        var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameUI.currencyController.GetCurrencyItem(currencyType).GetIcon().gameObject;
    }

    public static GameObject GetItemOnGameUI()
    {
        var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameUI.notificationsPanel.heartsNotificationElement.gameObject;
    }
    
    public static Vector3 AddOffset(this Vector3 startPosition, AxisConstraint axis, float offset)
    {
        // Only the single-axis values X, Y and Z change the vector; any other value, including
        // combined flags, returns it unchanged.
        switch (axis)
        {
            case AxisConstraint.X:
                startPosition = new Vector3(startPosition.x + offset, startPosition.y, startPosition.z);
                break;
            case AxisConstraint.Y:
                startPosition = new Vector3(startPosition.x, startPosition.y + offset, startPosition.z);
                break;
            case AxisConstraint.Z:
                startPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z + offset);
                break;
        }

        return startPosition;
    }
}
