/*
 * The blast of a bomb: Do runs it from the bomb's slot and ends when its effects are over.
 */
using System.Collections;

namespace Match3Engine.Explosions
{
	public interface IExplosion
	{
		IEnumerator Do(Bomb context);
	}
}
