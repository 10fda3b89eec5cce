/*
 * Hits the main target plus every other opponent inside a cone-like area in front of the owner.
 * PrepareObjectsAttacked collects them and UpdateAttack damages each valid one before clearing the
 * list.
 */
using UnityEngine;

public class Shotgun : Gun {
	public float m_nearWidth = 2;
	public float m_farWidth = 4;
	
	public override void Start() {
        base.Start();
        m_type = Type.Shotgun;
    }

    public override void EquipmentUpdate()
    {
        base.EquipmentUpdate();
    }

    public override void UpdateAttack()
    {
        if (m_target)
        {
            UpdateAttack(m_target, m_damage);
            SetTarget(null);
        }
        // Invalid objects are skipped.
        if (m_gameObjectsAttacked.Count > 0)
        {
            foreach (GameObject gameObj in m_gameObjectsAttacked)
            {
                if (Global.IsValidObject(gameObj))
                {
                    UpdateAttack(gameObj, m_damage);
                }
                
            }
            ClearObjAttacked();
        }
    }

    public override void PrepareObjectsAttacked(GameObject target)
    {
        GameObject[] gameObjs = null;
        // Characters hit current enemies and enemies hit current characters.
        if (m_owner.tag == Global.CHARACTER_TAG)
        {
            gameObjs = LevelInfo.Active.m_currentEnemyObjects.ToArray();
        }
        else if (m_owner.tag == Global.ENEMY_TAG)
        {
            gameObjs = LevelInfo.Active.m_currentCharObjects.ToArray();
        }
        Actor actor = m_owner.GetComponent<Actor>();
        if (actor)
        {
            Vector3 positionA = m_owner.transform.position;
            foreach (GameObject gameObj in gameObjs)
            {
                // The main target is skipped so it is not hit twice.
                if (gameObj == target)
                {
                    continue;
                }

                Vector3 positionB = gameObj.transform.position;
                float attackRadius = actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
                // Compares squared lengths to keep within the attack radius without a square root.
                if ((positionB - positionA).sqrMagnitude > attackRadius * attackRadius)
                {
                    continue;
                }
                Vector3 closestPoint;
                if (gameObj.collider)
                {
                    closestPoint = gameObj.collider.ClosestPointOnBounds(transform.position);
                }
                else
                {
                    closestPoint = transform.position;
                }
                Vector3 v = closestPoint - positionA;

                float a = Vector3.Distance(positionB, positionA);
                float b = Vector3.Angle(m_owner.transform.forward, v);
                // Objects at 90 degrees or more from forward are behind or beside the owner and
                // are skipped.
                if (b >= 90)
                {
                    continue;
                }
                // lavis is the sideways offset from the forward line and lcalides the distance
                // along it.
                float lavis = a * Mathf.Sin(b * Mathf.Deg2Rad);
                float lcalides = a * Mathf.Cos(b * Mathf.Deg2Rad);
                // The allowed half-width grows linearly from half of m_nearWidth at the owner to
                // half of m_farWidth at the attack radius. Example: with widths 2 and 4, radius 10
                // and forward distance 5, limits = 1 + 1*5/10 = 1.5.
                float limits = m_nearWidth * 0.5f + (m_farWidth * 0.5f - m_nearWidth * 0.5f) * lcalides / attackRadius;

                if (lavis > limits)
                {
                    continue;
                }
                AddObjAttacked(gameObj);
            }
        }
        
    }
}
