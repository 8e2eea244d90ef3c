/*
 * Describes one save-conflict resolution case through overrides: whether it is a mismatch, its
 * auto-merge mode, a debug name, a status and text keys.
 */
using Facebook.Unity;
using UnityEngine.SceneManagement;


public abstract class BaseResolverBehaviour
{

	public abstract bool IsMismatchBehaviour();

	public abstract AutoMergeBehaviour GetAutoMergeBehaviour();

	public abstract string GetDebugName();

	public bool IsAutoMergeRequired()
	{
		// Auto-merge is required only for non-mismatch cases while the player is not logged in to
		// Facebook.
		return !this.IsMismatchBehaviour() && !FacebookActions.IsFacebookLoggedIn();
	}
	
	public virtual ResolveStatus GetResolvingStatus()
	{
		return ResolveStatus.ResolvingSaves;
	}
	
	public virtual string GetTitleTextKey()
	{
		return "SavesResolver.Title";
	}
	
	public virtual string GetDescTextKey()
	{
		return "SavesResolver.ServerDescription";
	}
}
