/*
 * Non-mismatch resolver case at start that keeps local saves; auto-merge is required whenever the
 * player is not logged in to Facebook.
 */
using UnityEngine;

public class OnStartResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return false;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnStart";
    }
}
