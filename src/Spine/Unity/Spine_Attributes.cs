using System;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Subclasses inherit this usage, so each field carries at most one such attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		/// <summary>Optional field name used to automatically assign data.</summary>
		public string dataField = string.Empty;
		/// <summary>Optional field. If you provide a startsWith value, dropdown values will be the same as this string value.</summary>
		public string startsWith = string.Empty;
		/// <summary> Optional field. If false, Spine attribute will check for and clear the value in the editor if it is invalid. </summary>
		public bool includeNone = true;
	}

	/// <summary>
	/// This derives from PropertyAttribute directly, so the SpineAttributeBase fields and usage
	/// rules do not apply here.
	/// </summary>
	public class SpineAtlasRegion : PropertyAttribute {
		/// <summary>Optional field name used to automatically assign data.
		/// The field can be of type AtlasAsset or AtlasAsset[].</summary>
		public string atlasAssetField;

		/// <summary>
		/// An empty name means no field is named for assignment.
		/// </summary>
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
