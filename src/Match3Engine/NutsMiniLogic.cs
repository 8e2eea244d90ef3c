/*
 * Keeps acorns appearing up to a limit. While fewer than the maximum are on the field, Update adds
 * chip id 6 to the chip set with the configured chance and subscribes to every slot generator.
 * Once a generated chip brings the count to the maximum, the handler removes id 6 and
 * unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine
{
	public class NutsMiniLogic : LevelMiniLogic
	{
		int _bornChance;
		int _maxOnField;

		List<MonoBehaviour> _nuts;
		bool _waitForGeneration = false;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);

			_complete = true;

			_bornChance = fd.nuts.chance;
			_maxOnField = fd.nuts.max;

			_nuts = FieldAssistant.main.ForceCachedItemsList(typeof(Acorn));
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_bornChance = 0;
			_maxOnField = 0;
		}

		void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
		{
			// _waitForGeneration lets Update subscribe only once per cycle; without it, a new
			// handler would be added every frame. A maximum of 0 never starts a cycle.
			if (_waitForGeneration && _nuts.Count >= _maxOnField)
			{
				ChipSet.RemoveChip(6);
				foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
					generator.OnChipGenerated -= ChipGenerationHandler;
				_waitForGeneration = false;
			}
        }

		void Update()
		{
			if (_nuts.Count < _maxOnField && !_waitForGeneration)
			{
				_waitForGeneration = true;
				if (!ChipSet.HasChip(6))
					ChipSet.AddExtraChip(6, _bornChance, 0);
				foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
					generator.OnChipGenerated += ChipGenerationHandler;
			}
		}

		void OnDestroy()
		{
			foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
				generator.OnChipGenerated -= ChipGenerationHandler;
		}
    }
}
