/*
 * Replaces a bird's straight path with spirals: after each original waypoint it inserts points
 * that wind inward toward the next waypoint at that waypoint's height, then drops leading points
 * that lie too far from the bird.
 */
using UnityEngine;
using System.Collections.Generic;


	public class BirdMovementController : MovementController {

		[Header("X = stretchX * angle * Mathf.Cos(angle) / Mathf.PI + offsetX")]
		[Header("Z = stretchZ * angle * Mathf.Sin(angle) / Mathf.PI + offsetZ")]
		[Header("angle += deltaAngle")]
		public float deltaAngle = 0.2f;
		public float stretchX = 10;
		public float stretchZ = 10;
		public int smoothCount = 40;

		public override void MakePathSmooth() {
			if (Path.Count < 2) {
				return;
			}

			List<Vector3> points = new List<Vector3>(Path);
			for (int i = 0, end = points.Count - 1; i < end; i++) {
				Vector3 point = points[i];
				Vector3 point2 = points[i + 1];
				// The starting angle grows with segment length: with deltaAngle 0.2 and a 5-unit
				// segment, angle is π, so 16 points are inserted, the first stretchX from the next
				// waypoint and the rest closing in on it.
				float angle = deltaAngle * Mathf.PI * Vector3.Distance(point, point2);

				float x = point.x;
				float y = point2.y;
				float z = point.z;

				int addSteps = 0;
				int insertAt = Path.IndexOf(point) + 1;
				while (angle > 0) {
					x = stretchX * angle * Mathf.Cos(angle) / Mathf.PI + point2.x;
					z = stretchZ * angle * Mathf.Sin(angle) / Mathf.PI + point2.z;
					Path.Insert(insertAt + addSteps, new Vector3(x, y, z));

					angle -= deltaAngle;

					addSteps++;
				}

				// Removes entries from the front of the path while they lie more than 50 units
				// from the bird, stops at the first closer one, and never removes the last entry.
				float maxDistance = 50;
				for (int p = 0; p < Path.Count - 1; p++) {
					float path = Vector3.Distance(_transform.position, Path[p]);
					if (path > maxDistance) {
						Path.Remove(Path[p]);
						p--;
					} else {
						break;
					}
				}
			}
		}

		override protected void MoveMethod() {
			base.MoveMethod();
			
		}
	}
