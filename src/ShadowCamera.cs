using UnityEngine;

public class ShadowCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnPreRender()
    {
        Camera.current.SetReplacementShader(Shader.Find("Shader/RenderShadow"), string.Empty);
    }
}
