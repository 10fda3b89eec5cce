/*
 * Turns a path given as an array of Vector3 points into a denser or curved array, and adds small
 * debug and visibility helpers. Each PostProcessSplines method steps t from 0 to below 1 in steps
 * of 1/2^subdivisions per segment, so every segment yields 2^subdivisions points. CatmullRom reads
 * neighbours through GetPoint, CubicSmooth evaluates CubicBezier per segment, and SimpleSmooth
 * runs Subdivide first. PostProcess maps any integer to one of four colours, and CanSeeEdge
 * records the visibility of an edge's two ends.
 */
using UnityEngine;
using AstarProcess;

public class AstarProcessing {
}

namespace AstarProcess {
/** Post processing functions.
 * Functions for post processing paths.\n
 * \ingroup api
*/
public class PostProcessSplines {
	
		
		/** Applies Catmull-Rom spline on a path.
		 * Catmull-Rom splines requires 4 points to work.\n
		 * It works like this. If A,B,C,D is the path.\n
		 * The curve should look like this:\n
		 * At t = 0 it should pass near B,
		 * at t = 1 it should pass near C,\n
		 * At t = 0.5 it should pass near B-(A-C)/2,\n
		 * at t = -0.5 it should pass near C-(B-D)/2,\n
		 * You get the picture.\n
		 * So for 4 points (A,B,C,D) we get two new points (1,2) to create a new spline for points B,C
		 * 
		 * \code
		 * 
		 *  A---B
		 *   1   \
		 *        C---D   
		 *         2
		 * 
		 * \endcode
		 * 
		 * \note Edge nodes will be the same. This is not good when extrapolating since it will make the edges a bit strange.
		 * 
		 * \see http://en.wikipedia.org/wiki/Catmull-Rom_spline
		*/		
		public static Vector3[] CatmullRom (Vector3[] path, int subdivisions) {
			// Every input point, the last one included, yields 2^subdivisions samples, e.g. 3
			// points with subdivisions 2 give 12.
			Vector3[] subdividedPath = new Vector3[path.Length * (int)Mathf.Pow (2,subdivisions)];
			
			int c = 0;
			// inc is a power-of-two fraction, so t adds up exactly and the inner loop runs
			// 2^subdivisions times, e.g. t = 0, 0.25, 0.5, 0.75.
			float inc = 1F / Mathf.Pow (2,subdivisions);
			
			for (int i=0;i<path.Length;i++) {
				
				for (float t=0;t<1F;t+=inc) {
				
					// Clamped lookups make A equal B on the first node, and make B, C and D all
					// the last point on the last node.
					Vector3 A = GetPoint (i-1,path);
					Vector3 B = GetPoint (i,path);
					Vector3 C = GetPoint (i+1,path);
					Vector3 D = GetPoint (i+2,path);
					
					Vector3 result = AstarMath.AstarSplines.CatmullRom (A,B,C,D,t);
					
					subdividedPath[c] = result;
					c++;
				}
				
			}
			
			return subdividedPath;
		}
		
		/** Returns a point from a path securely.
		 * If i is outside the array, it will be clamped so that
		 * the first or last value is returned.
		*/
		public static Vector3 GetPoint (int i, Vector3[] path) {
			
			// With 5 points, -1 reads index 0 and 6 reads index 4; an empty array still reads
			// index 0 and throws.
			i = (i > path.Length-1) ? path.Length-1 : i;
			i = (i < 0) ? 0 : i;
			
			return path[i];
			
		}
		
		
		/** Applies cubic smoothing on a path using Bezier curve smoothing.
		 * 
		 * \param path Path to be smoothed
		 * \param subdivisions How many subdivisions to split the curve into. A value which is too low will generate a lot of lines in the path and the smoothing will not look smooth. A value which is too high will be a waste of processing power.
		 * \param normalizeTangents If true, the tangents are normalized and scaled by tangentLength.
		 * \param tangentLength Good values are around 0.2-0.4. Higher values and the curve will get more extreme in its behaviour.
		*/
		public static Vector3[] CubicSmooth (Vector3[] path, int subdivisions, bool normalizeTangents, float tangentLength) {
			
			// Two or fewer points come back as the same array, unsmoothed.
			if (path.Length < 3) { return path;}
			
			
			// This is n-1 segments times 2^subdivisions, plus one slot for the final point, so 4
			// points with subdivisions 2 give 13.
			Vector3[] subdividedPath = new Vector3[(path.Length-1) * (int)Mathf.Pow (2,subdivisions) + 1];
			
			Vector3[] tans = new Vector3[path.Length];
			tans[0] = path[1]-path[0];
			if (normalizeTangents) { tans[0].Normalize (); }
			
			tans[tans.Length-1] = path[tans.Length-1]-path[tans.Length-2];
			if (normalizeTangents) { tans[tans.Length-1].Normalize (); }
			
			// Index i*2 scales point i's incoming side and i*2+1 its outgoing side; the entries
			// for the first and last point stay 0, so the end control points sit on the end
			// points.
			float[] tanLengths = new float[tans.Length*2];
			
			for (int i=1;i<tans.Length-1;i++) {
				Vector3 s1 = path[i-1]-path[i];
				Vector3 s2 = path[i+1]-path[i];
				
				// The difference of the unit directions follows the corner's bisector: for
				// (0,0,0),(1,0,0),(1,0,1) the middle point gives s1 = (-1,0,0), s2 = (0,0,1) and
				// avg = (1,0,1), which is about (0.21,0,0.21) with tangentLength 0.3.
				Vector3 avg = (s2.normalized - s1.normalized);
				
				
				if (normalizeTangents) {
					tanLengths[i*2] = s1.magnitude;
					tanLengths[i*2+1] = s2.magnitude;
				} else {
					// Unnormalized, both lengths are 1 and tangentLength is ignored.
					tanLengths[i*2] = 1F;
					tanLengths[i*2+1] = 1F;
				}
				
				if (normalizeTangents) {
					avg = avg.normalized * tangentLength;
				}
				
				tans[i] = avg;
			}
			
			int c = 0;
			for (int i=0;i<path.Length-1;i++) {
				float inc = 1F / Mathf.Pow (2,subdivisions);
				
				Vector3 tan1 = tans[i];
				Vector3 tan2 = tans[i+1];
	
				
				Vector3 cp1 = path[i]+tan1*tanLengths[i*2+1];
				Vector3 cp2 = path[i+1]-tan2*tanLengths[(i+1)*2];
				
				
				for (float t=0;t<1F;t+=inc) {
	
					subdividedPath[c] = CubicBezier (path[i],cp1,cp2,path[i+1],t);
					c++;
					
				}
				
			}
			// t never reaches 1, so the last path point is written here.
			subdividedPath[c] = path[path.Length-1];
			
			path = subdividedPath;
			
			return path;
		}
		
		/** Applies simple smoothing on a path.
		 * The path is first subdivided, then each inner node is moved towards
		 * the average of its two neighbours.\n
		 * This can be used to smooth the path which can
		 * be good since agents do not have to narrow their curves
		 * as much to move along the path.
		 * 
		 * \param path Path to smooth.
		 * \param iterations Number of times to loop over all nodes (naturally, more iterations produce a greater smoothing effect).
		 * \param strength Strength of smoothing (should be between 0 and 1)
		 * \param subdivisions How many subdivisions to be applied before smoothing. Smoothing cannot be applied to few nodes.
		*/
		public static Vector3[] SimpleSmooth (Vector3[] path, int iterations, float strength, int subdivisions) {
			
			path = Subdivide (path, subdivisions);
			
			// smoothPath is the same array as path, so nodes move in place and later nodes in a
			// pass average neighbours that have already moved.
			Vector3[] smoothPath = path;
			
			for (int it=0;it<iterations;it++) {
				for (int n=1;n<path.Length-1;n++) {
					Vector3 avg = (path[n-1]+path[n+1])/2;
					smoothPath[n] = Vector3.Lerp (path[n],avg,strength);
				}
			}
			
			return smoothPath;
		}
		
		/** Applies subdivision to the path.
		 * Splits every line segment on the path into 2^subdivisions parts.
		*/
		public static Vector3[] Subdivide (Vector3[] path, int subdivisions) {
			
			Vector3[] subdividedPath = new Vector3[(path.Length-1) * (int)Mathf.Pow (2,subdivisions) + 1];
			
			int count = 0;
			
			for (int n=0;n<path.Length - 1; n++) {
				
				float inc = 1F  / (Mathf.Pow (2,subdivisions));
				
				for (float t = 0; t < 1F; t += inc) {
					
					// SmoothStep eases t, bunching samples toward the segment ends: with
					// subdivisions 2, t = 0.25 lands at 0.15625 of the segment.
					subdividedPath[count] = Vector3.Lerp (path[n],path[n+1],Mathf.SmoothStep (0,1,t));
					count++;
				}
				
			}
			
			subdividedPath[count] = path[path.Length-1];
			
			return subdividedPath;
		}
		
		/** Formula for a Bezier curve.
		 * \param p0 Start point
		 * \param p1 First control point
		 * \param p2 Second control point
		 * \param p3 End point
		 * \param t Time (from 0 to 1)
		*/
		public static Vector3 CubicBezier (Vector3 p0, Vector3 p1, Vector3 p2 , Vector3 p3, float t) {
			
			// t is clamped, so a t below 0 returns p0 and a t above 1 returns p3.
			t = Mathf.Clamp01 (t);
			float t2 = 1-t;
			
			return Mathf.Pow (t2,3) * p0 + 3 * Mathf.Pow(t2,2) * (t) * p1 + 3 * (t2) * Mathf.Pow(t,2) * p2 + Mathf.Pow(t,3) * p3 ;
		}
		
	}
}

namespace AstarProcess {
public class PostProcess {
	
	/** Looping color method.
	 * Returns a hardcoded set of colors from 0 to 3. (inclusive)
	 * Any value outside this range will be warped around.\n
	 * Usefull for debugging.
	*/
	public static Color LoopingColor (int i) {
		
		// Wraps by 4, so -1 gives yellow and 5 gives green.
		while (i < 0) { i+= 4; }
		while (i >= 4) { i -= 4; }
		
		switch (i) {
			case 0: return Color.red;
			case 1: return Color.green;
			case 2: return Color.blue;
			case 3: return Color.yellow;
		}
		
		return Color.red;
	}
	
}
}

namespace AstarProcess {
	/// <summary>
	/// Pairs an Edge with whether each end, A and B, is visible, plus per-end distances and nearest
	/// points; canSeeAny is true if either end is visible.
	/// </summary>
	public class CanSeeEdge {
		
		public Edge edge;
		public bool canSeeA = true;
		public bool canSeeB = true;
		
		public float distA = 9999999F;
		public float distB = 9999999F;
		
		public Vector3 nearestPoint1;
		public Vector3 nearestPoint2;
		
		public Edge.OnLinePosition pos1;
		public Edge.OnLinePosition pos2;
		
		public int index;
		
		public bool canSeeAny {
			get {
				return canSeeA || canSeeB;
			}
		}
		
		public CanSeeEdge () {
		
		}
		
		public CanSeeEdge (Edge e) {
			this.edge = e;
			canSeeA = true;
			canSeeB = true;
		}
	}
	
}
