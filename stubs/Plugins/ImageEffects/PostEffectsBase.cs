// Stands in for the Standard Assets image effects' base class, with the game's switches on it.
// No picture is drawn: an effect is only on or off.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
	public void TurnEnable()
	{
		enabled = true;
	}

	public void TurnUnEnable()
	{
		enabled = false;
	}
}
