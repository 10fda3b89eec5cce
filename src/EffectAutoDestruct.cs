using UnityEngine;

public class EffectAutoDestruct : MonoBehaviour {

    #region Field

    public float m_maxLastTime = 1.0f;

    #endregion

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    //只剩下等待自动消亡了，通过一个计时器进行消亡
        m_maxLastTime -= Time.deltaTime;
        if(m_maxLastTime < 0)
        {
            Destroy();
        }
    }

    #region Function

    private void Destroy()
    {
        Object.Destroy(gameObject);
    }


    #endregion
}
