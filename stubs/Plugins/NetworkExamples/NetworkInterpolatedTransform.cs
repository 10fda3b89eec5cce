// Stands in for the legacy-networking example's NetworkInterpolatedTransform (with the game's
// InitState). On one machine no remote state arrives, so it only keeps the state it was given.
using UnityEngine;

public class NetworkInterpolatedTransform : MonoBehaviour
{
	Vector3 m_statePos;
	Quaternion m_stateRot;

	public void InitState(Vector3 pos, Quaternion rot)
	{
		m_statePos = pos;
		m_stateRot = rot;
	}
}
