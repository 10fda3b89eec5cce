/*
 * Companion drone that trails its owner at a fixed height, hovering slightly behind and to the
 * right, and can be told to shoot at enemies for a limited time. Owner must be assigned before
 * Start, which snaps the drone into place and finds its "floating" child mesh. Update then keeps
 * following the owner, clears a finished activation effect, and during an attack window turns the
 * mesh toward the last enemy and fires at intervals. StartAttack opens that window, and
 * PlayActiveEffect attaches a one-shot effect.
 */
using UnityEngine;

public class Microbot : MonoBehaviour
{
    private GameObject m_owner;
    public GameObject m_bulltPerfab;
    public GameObject m_itemEffect;
    private GameObject m_itemEffectObject;

    /// <summary>
    /// Reload time between shots, copied into m_AttackInterval after each shot.
    /// </summary>
    private float m_AttackTab;
    private float m_AttackPow;
    /// <summary>
    /// Seconds left in the current attack window; zero or less means idle.
    /// </summary>
    private float m_AttackTime;
    /// <summary>
    /// Countdown to the next shot. It can go negative, and Attack is then retried every frame until
    /// a shot is fired.
    /// </summary>
    private float m_AttackInterval;

    private GameObject m_lastAttackEnemy;
    
    private Transform childMeshTr = null;

    /// <summary>
    /// World height the drone flies at; it replaces the follow point's y each frame.
    /// </summary>
    public float m_height = 2.5f;
    public float m_speed = 4.0f;

    public GameObject Owner
    {
        set
        {
            m_owner = value;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (m_owner == null)
        {
            return;
        }

        Vector3 target = TargetPosition();
        target.y = m_height;
        this.gameObject.transform.position = target;
        this.gameObject.transform.rotation = m_owner.transform.rotation;

        childMeshTr = transform.FindChild("floating");
     }

    // Update is called once per frame
    void Update()
    {
        if (m_owner == null)
        {
            return;
        }
        Vector3 target = TargetPosition();
        target.y = m_height;

        Quaternion rot = m_owner.transform.rotation;
        MoveTowards(target, rot);

        // The effect is destroyed once its child animation stops; an effect with no Animation
        // stays attached.
        if (m_itemEffectObject)
        {
            Animation animation = m_itemEffectObject.GetComponentInChildren<Animation>();
            if (animation)
            {
                if (!animation.isPlaying)
                {
                    Destroy(m_itemEffectObject);
                }
            }
        }



        if (m_AttackTime > 0)
        {
            MoveToAttackObject();
            m_AttackTime -= Time.deltaTime;
            m_AttackInterval -= Time.deltaTime;
            if (m_AttackInterval < 0)
            {
                Attack();
            }
        }
        else 
        {
            RotatToOwner();
        }
        
    }

    /// <summary>
    /// Eases the mesh toward the drone's own heading. Slerp uses t = 45 × deltaTime (0.75 at 60
    /// fps, clamped to 1 below about 45 fps), and zeroing the x and z components keeps only the
    /// turn about the vertical axis.
    /// </summary>
    private void RotatToOwner()
    {
        if (childMeshTr && childMeshTr.transform.rotation != transform.rotation)
        {
            Quaternion rot = Quaternion.Slerp(childMeshTr.rotation, transform.rotation, 45f * Time.deltaTime);
            rot.x = 0.0f;
            rot.z = 0.0f;
            childMeshTr.transform.rotation = rot;
        }
    }

    private void Attack()
    {
        if (Global.IsValidObject(m_owner) && m_bulltPerfab)
        {
            Actor actor = m_owner.GetComponent<Actor>();
            if(actor)
            {
                GameObject target = null;
                float attackRadius = actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_RADIUS);
                // The previous enemy is kept while it stays within the owner's attack radius,
                // measured from the owner rather than the drone. Otherwise the owner's actor picks
                // a new enemy in range.
                if(Global.IsValidObject(m_lastAttackEnemy))
                {
                    if((m_lastAttackEnemy.transform.position
                        - m_owner.transform.position).sqrMagnitude <= attackRadius * attackRadius)
                    {
                        target = m_lastAttackEnemy;
                    }
                    else
                    {
                        target = actor.GetTargetInAttackRadiusTag(Global.ENEMY_TAG);
                    }
                }
                else
                {
                    target = actor.GetTargetInAttackRadiusTag(Global.ENEMY_TAG);
                }

                if (Global.IsValidObject(target))
                {
                    Vector3 startPos = this.transform.position;
                    GameObject neu = (GameObject)GameObject.Instantiate(m_bulltPerfab, startPos, Quaternion.Euler(0, 0, 0));
                    Bullet bullet = neu.GetComponent<Bullet>();

                    if (bullet)
                    {
                        bullet.SetTarget(target);
                        bullet.SetDamage(m_AttackPow);
                        bullet.SetOwner(m_owner);
                        // The reload only restarts when a bullet was actually spawned with a
                        // Bullet component.
                        m_AttackInterval = m_AttackTab;
                    }
                }
                // Remembered even when null, so the next shot searches afresh.
                m_lastAttackEnemy = target;
            }
       }
    }

    private void MoveToAttackObject()
    {
        if (childMeshTr)
        {
            if (m_lastAttackEnemy)
            {
                Vector3 direction = m_lastAttackEnemy.transform.position - this.transform.position;
                Quaternion rot = Quaternion.Slerp(childMeshTr.rotation, 
                                                  Quaternion.LookRotation(direction), 
                                                  45 * Time.deltaTime);
                rot.x = 0.0f;
                rot.z = 0.0f;
                childMeshTr.transform.rotation = rot;
            }
            else
            {
                RotatToOwner();
            }
        }
    }

    /// <summary>
    /// Advances along the current forward by m_speed × deltaTime and then faces the target, so the
    /// path bends one frame behind. Within one step it snaps onto the point and takes the owner's
    /// rotation: at speed 4 and 60 fps a step is about 0.067, so squared distances up to about
    /// 0.0044 snap.
    /// </summary>
    private void MoveTowards(Vector3 position, Quaternion rotation)
    {
        if (position == transform.position)
        {
            return;
        }
        Vector3 direction = (position - transform.position).normalized;
        Vector3 myDirection = transform.forward;
        float directionLength = (position - transform.position).sqrMagnitude;
        float speed = m_speed * Time.deltaTime;

        if (directionLength > speed * speed)
        {
            transform.Translate(myDirection * speed, Space.World);
            transform.rotation = Quaternion.LookRotation(direction);
        }
        else
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Follow point: 0.2 units behind and 1 unit to the right of the owner.
    /// </summary>
    private Vector3 TargetPosition()
    {
        return m_owner.transform.position - m_owner.transform.forward * 0.2f + m_owner.transform.right * 1.0f;
    }

   

    public void PlayActiveEffect()
    {
        if(m_itemEffect)
        {
            m_itemEffectObject = GameObject.Instantiate(m_itemEffect, transform.position, transform.rotation) as GameObject;
            m_itemEffectObject.transform.parent = this.transform;
        }
    }

    /// <summary>
    /// Opens an attack window lasting time seconds; the interval is zeroed so the first shot is
    /// tried on the next Update.
    /// </summary>
    public void StartAttack(float attackPow, float attackInterval, float time)
    {
        m_AttackTab = attackInterval;
        m_AttackTime = time;
        m_AttackPow = attackPow;
        m_AttackInterval = 0;
    }
    

}
