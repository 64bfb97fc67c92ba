/*
 * Abstract base for bone constraint components. Enabling one registers it with the nearest
 * SkeletonUtility up the hierarchy, disabling unregisters it, and subclasses supply DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	/// <summary>Base class for SkeletonUtility constraints.</summary>
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			// This object or an ancestor must carry a SkeletonUtility, or the registration below
			// dereferences null.
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
