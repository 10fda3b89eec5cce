/*
 * Frozen variant of the dizzy buff that scales its effect to fit the accepter's character type
 * and, for some types, its object name.
 */
using UnityEngine;

public class DizzyFrozenBuff : DizzyBuff
{
    public override void InitBuffForChild(GameObject sender, GameObject accepter)
    {

        // The base call spawns the effect. Scaling happens only if an effect was created and the
        // accepter has an Actor.
        base.InitBuffForChild(sender, accepter);

        if (m_effectObject)
        {
            if (m_accepter)
            {
                Actor tt = m_accepter.GetComponent<Actor>();
                if (tt)
                {
                    // Types without a case keep a factor of 1, leaving the effect's scale
                    // unchanged.
                    float scale = 1f;
                    switch (tt.m_characterType)
                    {
                        case Global.CharIndex.CharNum:
                        case Global.CharIndex.Domo_Poison:
                            // string.Contains is case-sensitive, so only a lowercase "big" in the
                            // object name doubles the effect.
                            if (m_accepter.name.Contains("big"))
                            {
                                scale = 2f;
                            }
                            else
                            {
                                scale = 1f;
                            }
                            break;
                        case Global.CharIndex.Alien_Cannon:
                        case Global.CharIndex.Alien_Gun:
                            scale = 1.6f;
                            break;
                        case Global.CharIndex.BadRobot:
                            // A BadRobot whose name contains "splasher" gets 2; any other BadRobot
                            // gets 0.8.
                            if (m_accepter.name.Contains("splasher"))
                            {
                                scale = 2f;
                            }
                            else
                            {
                                scale = 0.8f;
                            }
                            break;
                        case Global.CharIndex.Buff_Attack:
                        case Global.CharIndex.Buff_Defence:
                        case Global.CharIndex.Buff_Heal:
                        case Global.CharIndex.Buff_Seal:
                            scale = 1.5f;
                            break;
                        case Global.CharIndex.Giant_Slam:
                        case Global.CharIndex.Giant_Spin:
                            scale = 2f;
                            break;
                        case Global.CharIndex.LaserLauncher:
                        case Global.CharIndex.BlackHoleLauncher:
                        case Global.CharIndex.LaserLauncherBoss:
                        case Global.CharIndex.RocketLauncherBoss:
                            scale = 3f;
                            break;
                        case Global.CharIndex.Plant_Paralysis:
                            scale = 2.5f;
                            break;
                    }
                    // Multiplies the instantiated scale rather than replacing it, so a prefab
                    // scale of 1.2 on a Giant becomes 2.4.
                    m_effectObject.transform.localScale *= scale;
                }
            }
        }
    }
}
