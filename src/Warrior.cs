/*
 * Melee character driven by BaseAI using the player's selection. While the warrior is moving, it
 * also applies m_runSendBuff every tick to each valid enemy close by.
 */
using UnityEngine;

//战士
public class Warrior : CharacterAi
{
		public GameObject m_runSendBuff;
		public float m_runSendBuffRadius = 1;
		// Use this for initialization
	
		public override void Start ()
		{
				base.Start ();
		
				m_Actor.StartFindPath ();
		}

		public override void AiUpdate ()
		{
				base.AiUpdate ();
				
				//战士状态机
				BaseAI (m_Actor.GetUserSelectTarget (), m_Actor.GetUserSelectPoint ());



				//战士专属技能 翻滚技能的辅助触发

				if (m_runSendBuff && !m_Actor.IsActorMoveStop ()) {
						foreach (GameObject go in LevelInfo.Active.m_currentEnemyObjects) {
								if (Global.IsValidObject (go)) {
										float dis = (go.transform.position - transform.position).sqrMagnitude;
										// Strictly inside the squared radius: with the default
										// radius of 1, an enemy exactly 1 unit away is not buffed.
										if (dis < m_runSendBuffRadius * m_runSendBuffRadius) {
												Actor goActor = go.GetComponent<Actor> ();
												if (goActor) {
														// The buff is added on every AI tick while the enemy
														// stays in range and the warrior keeps moving.
														goActor.AddBuff (m_runSendBuff, this.gameObject, go);
												}
										}
								}
						}
				}

		}
}
