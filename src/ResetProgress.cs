/*
 * Resets game progress through the TestFunctionality singleton, and does nothing when that
 * singleton has no instance.
 */
using UnityEngine;

public class ResetProgress : MonoBehaviour
{
    public void ResetPr()
    {
        if (MonoSingleton<TestFunctionality>.HasInstance)
        {
            MonoSingleton<TestFunctionality>.Instance.ResetProgress();
        }
    }
}
