using UnityEngine;

namespace Match3Engine.Extension
{
	public static class AnimationExtension
	{
		/// <summary>
		/// Plays the named clip, queued if requested.
		/// </summary>
		/// <returns>Clip length, or 0 if the clip is missing.</returns>
		public static float PlayAnimation(this Animation animation, string name, bool queue = false)
		{
			float length = 0f;
			if (animation)
			{
				AnimationClip clip = animation.GetClip(name);
				if (clip)
				{
					if (queue)
					{
						animation.PlayQueued(name);
					}
					else
					{
						animation.Play(name);
					}
					length = clip.length;
				}
			}
			return length;
		}

		/// <summary>
		/// Returns the name of the last playing animation state.
		/// </summary>
		public static string GetPlayingAnimation(this Animation animation)
		{
			string playing = null;
			if (animation)
			{
				foreach (AnimationState state in animation)
				{
					if (animation.IsPlaying(state.name))
					{
						playing = state.name;
					}
				}
			}
			return playing;
		}
	}
}
