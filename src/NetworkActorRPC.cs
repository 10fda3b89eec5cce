/*
 * MonoBehaviour with empty Start and Update whose only content is an enum of networked actor
 * types, CHARACTER and ENMEY.
 */
using UnityEngine;

public class NetworkActorRPC : MonoBehaviour {


    public enum NetWorkActorType
    {
        CHARACTER,
        ENMEY,
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
