/*
 * Passes a zoom value and an immediately flag from cutscene data to a new ActionCameraZoom, along
 * with the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene {
	[System.Serializable]
	[NodeGroup("Camera")]
	public class CameraZoomNode : ActionNode {
		[XmlElement("zoomvalue")]
		public float zoomValue;
		/// <summary>
		/// Read from the immediately element; it stays false, the default, when that element is
		/// absent.
		/// </summary>
		[XmlElement("immediately")]
		public bool immediately = false;

		public CameraZoomNode() : base() {
		}

		[XmlAttribute("type")]
		public override string Type {
			get {
				return "camerazoom";
			}
			protected set {
			}
		}

		public override ActionBase GetAction(ActionStage parentStage) {
			ActionCameraZoom action = new ActionCameraZoom();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.zoomValue = zoomValue;
			action.immediately = immediately;
			return action;
		}
	}
}
