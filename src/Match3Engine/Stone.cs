/*
 * A stone block: matches beside it do not touch it, only blasts (bombs, rockets, boosters) break
 * it, one level per hit.
 */
namespace Match3Engine
{
	public class Stone : Block
	{
		void Awake()
		{
			FieldAssistant.main.CacheItem(this);
		}

		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override bool ProcessMatchIn()
		{
			return true;
		}

		public override bool ProcessMatchNear(int nearId)
		{
			return true;
		}

		public override bool ProcessExplodeIn()
		{
			TryCrush();
			return true;
		}
	}
}
