/*
 * Resolver case for a save mismatch: auto-merge is disabled, and it has its own status and
 * mismatch title and description keys.
 */
using UnityEngine;

public class OnMismatchResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        // Because this is a mismatch case, IsAutoMergeRequired always returns false for it.
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.Disabled;
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnMismatch;
    }

    public override string GetDebugName()
    {
        return "OnMismatch";
    }
    
    public override string GetTitleTextKey()
    {
        return "SavesResolver.TitleMismatch";
    }
    
    public override string GetDescTextKey()
    {
        return "SavesResolver.DescMismatch";
    }
}
