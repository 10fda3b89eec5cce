using UnityEngine;

/// <summary>
/// 角色模型上的挂点信息
/// </summary>
public class MeshInfo : MonoBehaviour
{
	public Transform Head;		// 头部挂点
}
