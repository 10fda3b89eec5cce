/*
 * Ranged character whose AI each tick hands the player-selected target and point to the shared
 * BaseAI behaviour.
 */
using UnityEngine;

public class Gunner : CharacterAi
{
		// Use this for initialization
		public override void Start ()
		{
				base.Start ();

				m_Actor.StartFindPath ();
		}
	
		public override void AiUpdate ()
		{
				base.AiUpdate ();

				GameObject target = m_Actor.GetUserSelectTarget ();

				BaseAI (target, m_Actor.GetUserSelectPoint ());
		}

		public override float DamageAdjust ()
		{
				// Always returns 1.
				return 1;
		}
}
