/*
 * Static transform helpers that climb the hierarchy for a Rigidbody, multiply local scales up
 * through all parents, and look up a child while logging any failure.
 */
using UnityEngine;

public static class TransformExtended {
	
	public static Rigidbody FindParentRigidbody(this Transform t){
		if(t.rigidbody != null) return t.rigidbody;
		// Recursion returns the nearest Rigidbody on the object or an ancestor, and null past the
		// root.
		if(t.parent != null) return FindParentRigidbody(t.parent);
		return null;
	}
	
	public static Vector3 GetScaleThroughAllParents(Transform fromTransform){
		int errCount = 0;
		Vector3 scale = Vector3.one;
		do{
			// Example: a local scale of 2 under a parent scaled 3 gives 6 on that axis.
			scale = Vector3.Scale(scale, fromTransform.localScale);
			errCount ++;
			fromTransform = fromTransform.parent;
		}while(fromTransform != null);
		
		return scale;
	}
	
	public static Transform Find(Transform transform, string path) {
	    if (transform == null){
	        Debug.LogError("Can't find, cause the transform is NULL!");
	        return null;
	    }
	    Transform trans = transform.Find(path);
	    if (trans == null){
	        Debug.LogError("Can't find '" + path + "' in '" + transform.name + "'!");
	        return null;
	    }
	    return trans;
	}
}
