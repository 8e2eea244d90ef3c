/// <summary>
/// Mismatch resolver case for when the internet becomes available, keeping local saves and
/// reporting its own resolving status.
/// </summary>
public class OnConnectResolverBehaviour : BaseResolverBehaviour
{
    public override bool IsMismatchBehaviour()
    {
        return true;
    }

    public override AutoMergeBehaviour GetAutoMergeBehaviour()
    {
        return AutoMergeBehaviour.KeepLocalSaves;
    }

    public override string GetDebugName()
    {
        return "OnInternetBecameAvailable";
    }

    public override ResolveStatus GetResolvingStatus()
    {
        return ResolveStatus.ResolvingSavesOnInternetBecameAvailable;
    }
}
