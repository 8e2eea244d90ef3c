/*
 * Hands out preset slot transforms by index, activating each one it returns.
 */
using System;
using UnityEngine;

public class UIElementPlacement : MonoBehaviour
{
    public RectTransform[] positions;

    public RectTransform GetPosition(int i)
    {
        if (i < positions.Length)
        {
            var res = positions[i];
            res.gameObject.SetActive(true);
            return res;
        }
        
        // An index at or past the end is logged as an exception and yields null.
        Debug.LogException(new ArgumentOutOfRangeException(string.Format("Wrong position index - {0}.", i)));
        return null;
    }
}
