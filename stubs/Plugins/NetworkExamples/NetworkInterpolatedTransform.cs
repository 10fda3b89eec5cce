// Stands in for the legacy-networking example's NetworkInterpolatedTransform (with the game's
// InitState): the owner streams its object's position and rotation (OnSerializeNetworkView), and the
// other peers' copies take them on as they arrive; the stream starts from where the object was made.
using UnityEngine;

public class NetworkInterpolatedTransform : MonoBehaviour
{
	public void InitState(Vector3 pos, Quaternion rot) { }

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 pos = transform.localPosition;
		Quaternion rot = transform.localRotation;
		stream.Serialize(ref pos);
		stream.Serialize(ref rot);
		if (stream.isReading)
		{
			transform.localPosition = pos;
			transform.localRotation = rot;
		}
	}
}
