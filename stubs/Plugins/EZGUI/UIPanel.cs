// Stand-in for EZ GUI's panels (the EZ GUI plug-in can't be had here): UIPanelBase, UIPanel,
// UIPanelManager (only its SHOW_MODE), EZTransition and AnimParams. StartTransition runs the mode's
// transition as timed state for its duration under the frame loop (IsTransitioning meanwhile): a
// bring-in activates the panel first, a dismiss deactivates it when the transition ends; its children
// keep the active flags the scripts gave them. A new transition ends the one under way. The
// transitions' animParams are kept; nothing moves.
using UnityEngine;

[System.Serializable]
public class AnimParams
{
	public Vector3 vec;
	public float duration = 0.5f;
}

[System.Serializable]
public class EZTransition
{
	public AnimParams[] animParams = { new AnimParams() };
}

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { BringInForward, DismissForward, DismissBack }
}

public class UIPanelBase : MonoBehaviour, IUIObject
{
	public EZTransition[] transitions = { new EZTransition(), new EZTransition(), new EZTransition() };
	EZAnimation running;

	public bool IsTransitioning { get { return running != null; } }
	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode) { return transitions[(int)mode]; }
	public void BringIn() { StartTransition(UIPanelManager.SHOW_MODE.BringInForward); }
	public void Dismiss() { StartTransition(UIPanelManager.SHOW_MODE.DismissForward); }

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (running != null)
		{
			running.Clear();
			running.Stop();
		}
		bool dismiss = mode != UIPanelManager.SHOW_MODE.BringInForward;
		if (!dismiss)
			gameObject.SetActive(true);
		running = EZAnimation.Wait(gameObject, GetTransition(mode).animParams[0].duration, delegate(EZAnimation anim)
		{
			running = null;
			if (dismiss)
				gameObject.SetActive(false);
		});
	}
}

public class UIPanel : UIPanelBase
{
}
