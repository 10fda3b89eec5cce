/*
 * Builds character model parts from the shared static generator. Each part is a freshly generated
 * object that is named, positioned and rotated, with the given prefab instantiated as its child.
 * The generator has to be assigned before CreateGameObject runs, because CreatePart calls it
 * directly.
 */
using UnityEngine;

/// <summary>
/// 角色模型生成：LevelInfo 在配置就绪（ConfigReady）后创建 generator，
/// 角色按当前选择的装备（generator.ChangeElements）生成身体与上身模型，挂到角色下面。
/// </summary>
public class CreateChar
{
	public static bool ConfigReady = false;
	public static CharacterGenerator generator = null;

	// 返回生成的模型部件：身体（MESH_CHILD_NAME），有上身模型时再加上身（MESH_CHILD_TORSO_NAME）
	public static GameObject[] CreateGameObject(GameObject meshPrefab, GameObject meshTorso, Vector3 pos, Quaternion rot)
	{
		GameObject body = CreatePart(meshPrefab, Global.MESH_CHILD_NAME, pos, rot);
		if (meshTorso == null)
		{
			return new GameObject[] { body };
		}
		return new GameObject[] { body, CreatePart(meshTorso, Global.MESH_CHILD_TORSO_NAME, pos, rot) };
	}

	// 部件是按装备组合生成的蒙皮模型，骨骼和动画来自模型预制体；换装时整个部件被删除重建
	static GameObject CreatePart(GameObject prefab, string name, Vector3 pos, Quaternion rot)
	{
		// Body and torso both come from generator.Generate(); the prefab only adds the child
		// object under each one.
		GameObject part = generator.Generate();
		part.name = name;
		part.AddComponent<SkinnedMeshRenderer>();
		part.transform.position = pos;
		part.transform.rotation = rot;

		// The prefab copy is placed at the same position and rotation and is then parented, so it
		// stays aligned with the part.
		GameObject bones = (GameObject)Object.Instantiate(prefab, pos, rot);
		bones.transform.parent = part.transform;
		return part;
	}
}
