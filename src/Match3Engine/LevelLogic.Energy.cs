/*
 * What a blast gives the level: while the level goes on, a spark flies from the bomb to the
 * energy bar and pours its energy into the energy bottle (a full bottle brings a rainbow); once
 * the level is complete, the bomb's coins fly to the coin slot of the task panel. The session
 * waits (processing) until the spark or the coins have arrived.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public partial class LevelLogic
	{
		private const int CoinsPanelSlotId = 14;

		protected IEnumerator CollectEnergyFromBombs(Transform from, int energy)
		{
			SessionAssistant.main.processing++;
			Vector3 start = from != null ? from.position : Vector3.zero;
			EnergyBar bar = HUDController.GetEnergyBar();
			float duration = 0f;
			GameObject spark = null;
			if (bar != null)
			{
				spark = ContentAssistant.main.GetItem("FlyEnergy", start);
				Vector3 target = bar.topBorder != null ? bar.topBorder.position : bar.transform.position;
				float speed = 10f * AnimationAssistant.main.AnimationSettings.Coefficient_SpentEnergyRoutineFlySpeed;
				duration = AnimationAssistant.main.CollectElemFlyTo(spark.transform, target,
					Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0f, 0.2f, 1.2f, 1f, true, speed);
			}
			yield return new WaitForSeconds(duration);
			if (spark != null)
			{
				ParticleSystem system = spark.GetComponentInChildren<ParticleSystem>();
				if (system != null)
				{
					StopEmission(system);
					DetachDestroyParticleSystem(system);
				}
				Destroy(spark);
			}
			if (_energyBottle != null && !IsComplete)
			{
				_energyBottle.AddLiquid(energy);
			}
			SessionAssistant.main.processing--;
		}

		protected void CollectCoinsFromBombs(Transform from, int count)
		{
			Vector3 start = from != null ? from.position : Vector3.zero;
			GameObject coin = ContentAssistant.main.GetItem("FlyCoin", start);
			float delay = 0f;
			Vector3? slotPos = HUDController.GetCollectPanelSlotPos(CoinsPanelSlotId);
			if (slotPos != null)
			{
				delay = AnimationAssistant.main.CollectElemFlyTo(coin.transform, slotPos.Value,
					Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0f, 0.2f, 1.2f, 1f, true, 10f);
			}
			AudioAssistant.Shot("GetCoin");
			Destroy(coin, delay + 0.05f);
			StartCoroutine(AddCollectSlotValue(coin, CoinsPanelSlotId, count, delay));
		}
	}
}
