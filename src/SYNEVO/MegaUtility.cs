/*
 * Recomputes the in and out handles of every knot in a closed spline. Each tangent runs roughly
 * from the previous knot toward the next, and the handle lengths come from the distances to the
 * neighbours. The first and last knots wrap around to each other.
 */
using UnityEngine;
using SYNEVO;

namespace SYNEVO{
	public class MegaUtility {
		public static void FixHandles(MegaSpline spline, float normalizedHandleLength)
		{
	        for (int i = 0; i < spline.knots.Count; i++) {
            int n, p;
            n = i + 1;
            if (spline.knots.Count <= n) {
                n = 0;
			}
			
			p = i - 1;
			if (p < 0) {
				p = spline.knots.Count - 1;
				
			}
			Vector3 dprev = spline.knots[p].p - spline.knots[i].p;	
            Vector3 dnext = spline.knots[i].p - spline.knots[n].p;
			// This is the cosine of the angle at knot i between the previous and next knots. Above
			// -0.5 means the corner is sharper than 120 degrees, and only then are the lengths
			// evened out.
			float relation = Vector3.Dot(dprev.normalized, -dnext.normalized);
			float magprev = dprev.magnitude;
			float magnext = dnext.magnitude;	
			
            Vector3 forward = spline.knots[n].p - spline.knots[p].p;

			float multiprev = normalizedHandleLength;
			float multinext = normalizedHandleLength;
			if (-0.50f < relation) {	
				if (magprev < magnext) {	
					// Both handles use the shorter side's length. For example, with the previous
					// knot 2 away and the next 10 away, both handles are based on 2. Because 2 is
					// under half of 10, the in handle gets 1.2 times the normalized length and the
					// out handle a factor of 1.
					if (magprev < magnext*0.5f) {
					multiprev = normalizedHandleLength * 1.2f;
					multinext = 1.0f;
					}					
					magnext = magprev;
					forward = spline.knots[i].p - dnext.normalized * magnext - spline.knots[p].p;	
				} else if (magnext < magprev) {	
					if (magnext < magprev*0.5f) {
					multiprev = 1.0f;
					multinext = normalizedHandleLength * 1.2f;					
					}
					magprev = magnext;
					forward = spline.knots[n].p - (spline.knots[i].p + dprev.normalized * magprev);					
				}
			}
               // The in handle points back along the tangent and the out handle forward, so both
               // handles stay on one line through the knot.
               spline.knots[i].invec = spline.knots[i].p - forward.normalized * magprev * multiprev;
               spline.knots[i].outvec = spline.knots[i].p + forward.normalized * magnext * multinext;
        }		
		}
	}
}
