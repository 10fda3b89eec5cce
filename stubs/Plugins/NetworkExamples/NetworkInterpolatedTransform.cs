// Stands in for the legacy-networking example's NetworkInterpolatedTransform (with the game's
// InitState). On one machine no remote state arrives, so there is nothing to interpolate.
using UnityEngine;

public class NetworkInterpolatedTransform : MonoBehaviour
{
	public void InitState(Vector3 pos, Quaternion rot) { }
}
