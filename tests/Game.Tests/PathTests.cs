/*
 * Checks how stopped actors change the A* grid. Registering a collider with AstarDynamicScan
 * blocks its cells, so an AIFollow enemy must route around them. Removing the scan must still
 * leave cells that a wall set through SetNodes blocked. Each test first adds its own AstarPath
 * object.
 */
using UnityEngine;
using Xunit;

public class PathTests : GameTest
{
	/// <summary>
	/// Every box sits at an offset from this point, so the cells checked are At plus a small
	/// offset.
	/// </summary>
	static readonly Vector3 At = new Vector3(30, 0, 30);

	static GameObject Box(string name, Vector3 pos, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = At + pos;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	[Fact]
	public void EnemyWalksAroundABlockedCell()
	{
		new GameObject("AstarPath").AddComponent<AstarPath>();
		// The box spans z from -4.5 to 4.5, which cuts the straight line from the enemy at x -5 to
		// the target at x 5.
		GameObject stopped = Box("StoppedActor", Vector3.zero, new Vector3(1, 2, 9));
		AstarDynamicScan.AddNewDynamicScan(stopped);		// what Actor.SetActorStop(true) does
		Assert.False(AstarPath.IsPosNodeWalkable(At));

		GameObject target = Box("Target", new Vector3(5, 0, 0), Vector3.one);
		GameObject enemy = Box("Enemy", new Vector3(-5, 0, 0), Vector3.one);
		enemy.tag = Global.ENEMY_TAG;
		enemy.AddComponent<AIFollow>().target = target.transform;
		for (int i = 0; i < 300 && enemy.transform.position != target.transform.position; i++)
		{
			Host.RunFrame();
			// Checking every frame shows the enemy never stands on a blocked cell on its way
			// around.
			Assert.True(AstarPath.IsPosNodeWalkable(enemy.transform.position));
		}
		Assert.Equal(target.transform.position, enemy.transform.position);
		AstarDynamicScan.RemoveDynamicScan(stopped);
	}

	[Fact]
	public void ReleasingAnActorKeepsAnOverlappingWallBlocked()
	{
		new GameObject("AstarPath").AddComponent<AstarPath>();
		// The wall spans z from 0.5 to 3.5 and the actor spans z from -1.5 to 1.5, so they share
		// the cells near z 1.
		GameObject wall = Box("Wall", new Vector3(0, 0, 2), new Vector3(1, 2, 3));
		wall.tag = Global.WALL_TAG;
		AstarPath.active.SetNodes(false, wall.collider.bounds, true);
		GameObject stopped = Box("StoppedActor", Vector3.zero, new Vector3(1, 2, 3));
		AstarDynamicScan.AddNewDynamicScan(stopped);
		AstarDynamicScan.RemoveDynamicScan(stopped);		// what Actor.SetActorStop(false) does
		Assert.True(AstarPath.IsPosNodeWalkable(At + new Vector3(0, 0, -1)));
		// z -1 is the actor's alone and is freed, while z 1 is also the wall's and stays blocked.
		Assert.False(AstarPath.IsPosNodeWalkable(At + new Vector3(0, 0, 1)));
	}
}
