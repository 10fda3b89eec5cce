using UnityEngine;

public class FootPoint : MonoBehaviour {

	private GameObject m_myOwnerGameObject = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetOwner(GameObject Owner)
	{
		m_myOwnerGameObject = Owner;
	}
	
	public GameObject GetOwner()
	{
		return m_myOwnerGameObject;
	}
}
