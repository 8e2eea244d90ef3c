/*
 * FUEItem placed in the FUE node group, adding no members.
 */
namespace Match3Engine.NewFUE {
	using Assets.Scripts.Cutscene;

	[NodeGroup("FUE")]
	public class FUESettingsItem : FUEItem {
	}
}
