/*
 * Spawns the scene's birds once at start: if an asset-bundle loader exists, it reads the named
 * passers database and creates countOnScene.max characters, each at a random named waypoint of the
 * Birds zone.
 */
using UnityEngine;
using Passers;

	public class BirdsController : MonoBehaviour {

		public string dataBaseName;

		protected PassersDataBase dataBase;
		public int currentCount = 0;

		void Start() {
			if(!MonoSingleton<AssetBundlesLoader>.HasInstance) { return; }

			dataBase = MonoSingleton<AssetBundlesLoader>.Instance.GetPasserDataBase(dataBaseName) as PassersDataBase;

			for(int i = 0; i < dataBase.countOnScene.max; i++) {
				SpawnBird(dataBase.GetRandomPasserData());
				currentCount++;
			}
		}

		private void SpawnBird(Passers.PassersData data) {
            CharacterSystem.BaseCharacter _character = null;

			string pName = data.GetRandomSpawnPosition().name;
            Vector3 pos = PathfinderManager.Instance.ZonePathfinder(PathfinderManager.WaypointsZone.Birds).GetNamedPoint(pName);
			// currentCount rises after each spawn, so the names end in 0, 1, 2 and so on.
			MonoSingleton<GameController>.Instance.CreateCharacterInScene(data.characterName, data.characterName + " " + currentCount, pos, Vector3.zero, out _character);
		}
	}
