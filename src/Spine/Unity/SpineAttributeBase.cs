/*
 * Inspector attributes for fields: an abstract base carrying three settable options that default
 * to empty strings and true, and a separate atlas-region attribute that keeps the atlas field name
 * passed to its constructor.
 */
using UnityEngine;
using System;

namespace Spine.Unity {
	/// <summary>
	/// Only fields may carry these attributes, and each field at most once.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	} // SpineAttributeBase

	/// <summary>Indicates the public field to its left should be filtered by and displayed as a whole AtlasAsset's regions.</summary>
	public class SpineAtlasRegion : PropertyAttribute {
		/// <summary>A string field corresponding to an AtlasAsset field. Set this but leave dataField empty if using a SkeletonDataAsset.</summary>
		public string atlasAssetField;

		/// <param name="atlasAssetField">Set this but leave dataField empty if using a SkeletonDataAsset.</param>
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	} // SpineAtlasRegion
} // namespace Spine.Unity
