// Stands in for the legacy-networking example's NAT check component. There is no transport to
// test, so the result stays undetermined and NAT is not used.
using UnityEngine;

public class NetworkNatCheck : MonoBehaviour
{
	public ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined;
	public string testMessage = "No connection test on this machine";
	public bool useNat = false;
}

namespace UnityEngine
{
	// The engine's connection test result (Unity's legacy networking), only the value used here.
	public enum ConnectionTesterStatus
	{
		Undetermined = -1
	}
}
