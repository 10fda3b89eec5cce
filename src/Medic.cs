/*
 * Healer character that follows the player's selected target and point through BaseAI. It also
 * provides helpers to choose an injured ally, where the current healTarget is kept while it is
 * still below max HP, and otherwise the first ally in weapon range that needs healing is taken.
 */
using UnityEngine;

//治疗师
public class Medic : CharacterAi
{
		GameObject healTarget;
	
		public override void Start ()
		{
				base.Start ();

				m_Actor.StartFindPath ();
		}
	
		public override void AiUpdate ()
		{
				base.AiUpdate ();

				GameObject target = m_Actor.GetUserSelectTarget ();
            BaseAI(target, m_Actor.GetUserSelectPoint());
        }

		//the selected target is a character that already has full blood
		bool CheckTargetIsNeedChange ()
		{
				GameObject target = m_Actor.GetUserSelectTarget ();
			
				if (target) {
						Actor targetActor = target.GetComponent (typeof(Actor)) as Actor;
						if (target && targetActor) {
								// True only when the selected object carries the character tag and
								// its hit points are at or above its MaxHP attribute.
								if (target.tag == Global.CHARACTER_TAG && targetActor.Hitpoint >= targetActor.GetActorAttr (Attribute.AttributeEnum.MaxHP)) {
										return true;
								}
						}

				}

				return false;
		}

		public GameObject FindHealTarget ()
		{
				// Without an equipped weapon there is no heal range, so no target is returned.
				Equipment equip = m_Actor.GetEquip (Actor.EquipEnum.Weapon);
				if (equip) {
						if (healTarget) {
								Actor targetActor = healTarget.GetComponent<Actor> ();
								if (targetActor.Hitpoint < targetActor.GetActorAttr (Attribute.AttributeEnum.MaxHP)) {
										return healTarget;
								}
						}
					//找到同伴用来治疗
						GameObject[] list = LevelInfo.Active.m_currentCharObjects.ToArray ();
						foreach (GameObject go in list) {
						if (go) {
								Actor targetActor = go.GetComponent<Actor> ();
								
										if (targetActor.Hitpoint < targetActor.GetActorAttr (Attribute.AttributeEnum.MaxHP)) {
												HealInjector equipHealer = (HealInjector)m_Actor.GetEquip (Actor.EquipEnum.Weapon);
												
														if ((go.transform.position - transform.position).sqrMagnitude <= equipHealer.m_attackRadius * equipHealer.m_attackRadius) {
																return go;
														}
										
								}
						}
				}
						}
			
				return null;
		}
}
