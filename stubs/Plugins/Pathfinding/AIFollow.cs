// Stands in for the A* plug-in's AIFollow example script as the game changed it for its Actors.
// While searching it has its Seeker find a path every repathRate seconds to the Actor's
// TargetMovePosition (its AvoidCharacterPos while the Actor avoids), or to target on an object with
// no Actor, and in Walk it moves its transform along that path by the Actor's move speed (speed
// without an Actor) times Time.deltaTime each Update, facing where it goes; at the path's end the Actor
// stops (SetActorStop). Stay holds it in place.
// A search that finds no path tells the Actor through CantFindTheWayToPoint.
using UnityEngine;

[RequireComponent(typeof(Seeker))]
public class AIFollow : MonoBehaviour
{
	public enum Command { Stay, Walk }

	public Command command = Command.Walk;
	public Transform target;
	public float speed = 3;
	public float repathRate = 0.5f;

	Seeker seeker;
	Vector3[] path;
	int pathIndex;
	bool searching = true;
	float nextRepath;

	public Seeker GetSeeker
	{
		get
		{
			if (seeker == null)
			{
				seeker = GetComponent<Seeker>();
				seeker.pathCallback = OnPathComplete;
			}
			return seeker;
		}
	}

	/// <summary>Plays the walk or idle loop for the command.</summary>
	public void ChangeAnimation()
	{
		AnimationManager.PlayAnimation(transform, command == Command.Walk ? Global.Animation_Walk : Global.Animation_Idle, WrapMode.Loop);
	}

	public void StartFindPath()
	{
		searching = true;
		Repath();
	}

	/// <summary>Halts the search and drops the path.</summary>
	public void StopFindPath()
	{
		searching = false;
		path = null;
	}

	/// <summary>The Actor moves again: walk and search toward its target.</summary>
	public void StarTargetSearch()
	{
		if (command != Command.Walk)
		{
			command = Command.Walk;
			ChangeAnimation();
		}
		StartFindPath();
	}

	public void CloseTargetSearch()
	{
		searching = false;
	}

	/// <summary>Drops the path; the next search gives a new one.</summary>
	public void Stop()
	{
		path = null;
	}

	void Repath()
	{
		nextRepath = Time.time + repathRate;
		Actor actor = GetComponent<Actor>();
		if (actor)
			GetSeeker.StartPath(transform.position, actor.IsAvoidCharacter ? actor.AvoidCharacterPos : actor.TargetMovePosition);
		else if (target)
			GetSeeker.StartPath(transform.position, target.position);
	}

	void OnPathComplete(Vector3[] newPath)
	{
		path = newPath;
		pathIndex = 0;
		Actor actor = GetComponent<Actor>();
		if (actor)
			actor.CantFindTheWayToPoint = newPath == null;
	}

	void Update()
	{
		if (LevelInfo.GAME_PAUSE)
			return;
		if (searching && Time.time >= nextRepath)
			Repath();
		if (command != Command.Walk || path == null)
			return;
		Actor actor = GetComponent<Actor>();
		float step = (actor ? actor.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED) : speed) * Time.deltaTime;
		Vector3 pos = transform.position;
		while (pathIndex < path.Length)
		{
			Vector3 to = new Vector3(path[pathIndex].x, pos.y, path[pathIndex].z);
			float dist = Vector3.Distance(pos, to);
			if (dist > 0)
				transform.rotation = Quaternion.LookRotation(to - pos);
			if (dist > step)
			{
				pos += (to - pos) * (step / dist);
				break;
			}
			pos = to;
			step -= dist;
			pathIndex++;
		}
		transform.position = pos;
		if (pathIndex == path.Length)
		{
			path = null;
			if (actor)
				actor.SetActorStop(true);	// arrived: the Actor stands (scripts wait for IsActorMoveStop)
		}
	}
}
