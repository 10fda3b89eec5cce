// Stands in for the A* plug-in's Seeker: the component that searches paths for its object.
// StartPath searches at once on AstarPath.active and hands the path (null when there is none) to
// pathCallback, which the object's AIFollow sets. With no AstarPath in the scene it logs an error
// and searches nothing.
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public delegate void OnPathDelegate(Vector3[] path);

	public OnPathDelegate pathCallback;

	public void StartPath(Vector3 start, Vector3 end)
	{
		if (!AstarPath.active)
		{
			Debug.LogError("Seeker: no AstarPath in the scene");
			return;
		}
		Vector3[] path = AstarPath.CalculatePaths(start, end);
		if (pathCallback != null)
			pathCallback(path);
	}
}
