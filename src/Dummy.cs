/*
 * Stationary training target that does nothing on its own. It only plays a "Hurt" animation on its
 * Scarecrow child when damaged.
 */
using UnityEngine;

public class Dummy : Enemy
{
		Animation m_Animation;
	
		public override void Start ()
		{
				Transform scarecrow = transform.FindChild ("Scarecrow");
				if (scarecrow) {
						m_Animation = scarecrow.gameObject.animation;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
		}

		public override void BaseAI (GameObject selectTarget, Vector3 selectPoint)
		{
		}

		public override float DamageAdjust ()
		{
				// Starts "Hurt" only when no clip is playing, so repeated hits don't restart it;
				// it returns 0 every time.
				if (m_Animation && !m_Animation.isPlaying) {
						m_Animation.Play ("Hurt");
				}
				return 0;
		}
	
		public override void Die ()
		{
		}

}
