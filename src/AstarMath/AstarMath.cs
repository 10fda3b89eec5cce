/*
 * Small static math helpers for grid movement, none of which keep state. They provide a linear
 * search over Node arrays, Catmull-Rom interpolation between two waypoints using their neighbours,
 * nearest-point projection onto a line or segment, and an even-odd point-in-polygon test.
 */
using UnityEngine;
using AstarClasses;

namespace AstarMath {
	/** Holds methods relating to arrays. */
	class Arrays {
		
		/** Check if an item is in an array */
		public static bool Contains (Node[] arr, Node target) {
			// Compares with ==, so the result depends on Node's equality. An empty array gives
			// false.
			for (int i=0;i<arr.Length;i++) if (arr[i] == target) return true;
			
			return false;
		}
	}
	
	/** Interpolation methods */
	class AstarSplines {

        /// <summary>
        /// Weights the four control points with the Catmull-Rom basis at tension 0.5. elapsedTime
        /// is the fraction from start to end and is not clamped. At 0 the weights are 0, 1, 0, 0,
        /// giving start; at 1 they are 0, 0, 1, 0, giving end. Values outside 0 to 1 extrapolate
        /// past the segment.
        /// </summary>
        public static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime)
        {

            //References used:
            //p.266 GemsV1
            //tension is often set to 0.5
            //You can substitute any other basis function to use splines with other properties

            float percentComplete = elapsedTime;
            float percentCompleteSquared = percentComplete * percentComplete;
            float percentCompleteCubed = percentCompleteSquared * percentComplete;

            return previous * (-0.5F * percentCompleteCubed +
                                                1.0F * percentCompleteSquared -
                                                0.5F * percentComplete) +

                                    start * (1.5F * percentCompleteCubed +
                                                -2.5F * percentCompleteSquared + 1.0F) +

                                    end * (-1.5F * percentCompleteCubed +
                                                2.0F * percentCompleteSquared +
                                                0.5F * percentComplete) +

                                    next * (0.5F * percentCompleteCubed -
                                                0.5F * percentCompleteSquared);
        }

        /// <summary>
        /// Computes the same weights as CatmullRom, so both return equal results for equal input.
        /// </summary>
        public static Vector3 CatmullRomOLD(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime)
		{
		
			//tension is often set to 0.5
			//You can substitute any other basis function to use splines with other properties
			
			float percentComplete = elapsedTime;
            float percentCompleteSquared = percentComplete * percentComplete;
            float percentCompleteCubed = percentCompleteSquared * percentComplete;
			
			return previous * (-0.5F * percentCompleteCubed +
			                                     1.0F * percentCompleteSquared -
			                                     0.5F * percentComplete) +
				
					start * (1.5F * percentCompleteCubed +
				                    -2.5F * percentCompleteSquared + 1.0F) +
				
					end * (-1.5F * percentCompleteCubed +
				                    2.0F * percentCompleteSquared +
				                    0.5F * percentComplete) +
				
					next * (0.5F * percentCompleteCubed -
				                    0.5F * percentCompleteSquared);
			
		}
	}
	
	/** Various Mathf functions*/
	public class Mathfx {
		
		
		/** Returns the closest point on the line, defined by \a lineStart and \a lineEnd, to \a point */
		public static Vector3 NearestPoint (Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
			// Projects point onto the infinite line through both points; lineDirection has unit
			// length, so the divisor is 1. From (0,0,0) to (10,0,0), the point (3,4,0) gives
			// (3,0,0), and the point (12,5,0) gives (12,0,0), beyond lineEnd.
			var lineDirection = Vector3.Normalize(lineEnd-lineStart);
			var closestPoint = Vector3.Dot(point-lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
			return lineStart + closestPoint * lineDirection;
		}
		
		/** Returns the closest point on the line segment, defined by \a lineStart and \a lineEnd, to \a point */
		public static Vector3 NearestPointStrict (Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
			var fullDirection = lineEnd-lineStart;
			var lineDirection = Vector3.Normalize(fullDirection);
			var closestPoint = Vector3.Dot(point-lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
			// Clamping the projected distance to between 0 and the segment length keeps the result
			// on the segment. Against (0,0,0) to (10,0,0), the point (12,5,0) yields (10,0,0) and
			// (-2,1,0) yields lineStart.
			return lineStart + Mathf.Clamp(closestPoint, 0.0F, Vector3.Magnitude(fullDirection)) * lineDirection;
			
		}
	}
	
	/** Holds 2D polygon methods.
	 * The inclusion test always returns FALSE if the point is on the polygon - cannot use for boundary test.
	 */
	public class Polygon {
		

		/** Returns true if \a p is inside the polygon described by the points \a polyPoints.
		 * \note Behaviour is undefined if \a p lies exactly on the boundary.
		 */
		public static bool ContainsPoint (Vector2[] polyPoints, Vector2 p) {
			
			// Even-odd ray cast: j trails i, so each pass tests the edge from point j to point i,
			// starting with the closing edge from the last point to the first. An empty array
			// never enters the loop and returns false.
			int j = polyPoints.Length-1;
		  	bool inside = false;
		  	for (int i=0; i<polyPoints.Length; j = i++) {
				// The half-open y test counts a vertex on the ray once and skips horizontal edges,
				// which keeps the divisor from being zero. An edge flips inside when its crossing
				// x lies right of p. For the square (0,0),(2,0),(2,2),(0,2) and p (1,1), only the
				// edge at x 2 counts, so the result is true.
				if (((polyPoints[i].y <= p.y && p.y < polyPoints[j].y) || (polyPoints[j].y <= p.y && p.y < polyPoints[i].y)) &&
					(p.x < (polyPoints[j].x - polyPoints[i].x) * (p.y - polyPoints[i].y) / (polyPoints[j].y - polyPoints[i].y) + polyPoints[i].x))
				  inside = !inside;
		  	}
		  	return inside;
		}
	}
}
