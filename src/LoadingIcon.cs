/*
 * Keeps its GameObject across scene loads until a level other than build index 1 loads, which
 * destroys it.
 */
using UnityEngine;

public class LoadingIcon : MonoBehaviour
{
    void Start ()
    {
        DontDestroyOnLoad( this.gameObject );
    }
	
	void Update ()
    {
	}
    
    void OnLevelWasLoaded( int level )
    {
        if ( level != 1 )
        {
            Destroy( this.gameObject );
        }
    }
}
