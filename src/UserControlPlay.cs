/*
 * Each frame, turns player input into movement speed for the locally controlled characters, and
 * turns a press into an enemy selection. Update returns early when the game is paused, unless a
 * tutorial is active. It then calls UpdateTouch, which drives an on-screen joystick from a press
 * on the left half of the screen and writes CharacterAi.m_speed, with gamepad or WASD input able
 * to replace that speed. If no press was used to place the joystick, ProcessSelectEnemy casts the
 * press onto the background, picks the nearest enemy, and SelectEnemy hands it to the first
 * current character. m_OnHoldIndex, basePoints and currentPoints carry joystick state from one
 * frame to the next.
 */
using UnityEngine;

public class UserControlPlay : MonoBehaviour
{

    GameObject m_selectedGameObject;
    float m_lastDist;
    public GUISkin m_GuiSkin;
    public Material MOVE_MATERIAL;
    public Material FRIEND_MATERIAL;
    public Material ENEMY_MATERIAL;

    public GameObject ENEMY_SELECT_PERFAB;
    public GameObject FRIEND_SELECT_PERFAB;

    /// <summary>
    /// Each entry is for pointer index 0 or 1 and holds the joystick background centre captured on
    /// press; INVALID_POS means there is no anchor, and then a hold produces no movement.
    /// </summary>
    Vector2[] basePoints = new Vector2[] { INVALID_POS, INVALID_POS };
    Vector2[] currentPoints = new Vector2[] { INVALID_POS, INVALID_POS };
    /// <summary>
    /// Index of the single pointer that drives the joystick, or -1 when none does; a second press
    /// is ignored while one pointer holds it.
    /// </summary>
    int m_OnHoldIndex = -1;

    public static int MAX_SKILL_SIZE = 3;
    public static int m_SelectIndex = -1;
    public static bool IsSomeThingOpertion = false;

    public static float TouchCheckDistance = 15;
    /// <summary>
    /// Sentinel that basePoints and currentPoints are compared against to mean "no point".
    /// </summary>
    static Vector2 INVALID_POS = new Vector2(-1, -1);
    public static Vector2 m_speedJoystick = Vector2.zero;

    void Start()
    {
       
    }
    
    void Update()
    {
        // The empty branch makes an active tutorial skip the GAME_PAUSE test, so input is still
        // processed while paused in a tutorial.
        if (TutorialManager.Active && TutorialManager.Active.IsActive())
        {

        }
        else if (LevelInfo.GAME_PAUSE)
        {
            return;
        }

        if (LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count > 0)
        {
            bool IsIMine = false;
            // In network play, enemy selection is allowed only if at least one current character
            // is owned locally (networkView.isMine).
            if (Global.IsNetWork)
            {
                for (int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; ++i)
                {
                    if (LevelInfo.Active.m_currentCharObjects[i] && LevelInfo.Active.m_currentCharObjects[i].networkView.isMine)
                    {
                        IsIMine = true;
                        break;
                    }
                }
            }

            // UpdateTouch sets this to false when a press moved the joystick there, so the same
            // press is not also taken as an enemy pick.
            bool IsCheckSelectEnmey = true;
            UpdateTouch(ref IsCheckSelectEnmey);

            if (IsCheckSelectEnmey)
            {
                if (Global.IsNetWork)
                {
                    if (IsIMine)
                     ProcessSelectEnemy();
                }
                else
                    ProcessSelectEnemy();
            }
        }
    }

    void UpdateTouch(ref bool IsCheckSelectEnmey)
    {
        if (UIGameManager.Active == null)
        {
            return;
        }
        // Touch direction for this frame; it stays zero when no pointer drives the joystick.
        Vector2 moveVec = Vector2.zero;

        //Process touch of finger
        for (int i = 0; i < 2; i++)
        {
            // Joystick should be bound to left hand area of screen
            if (GameInput.OnPressed(i) && !UIManager.instance.DidAnyPointerHitUI())
            {
                // Screen.width / 2 is integer division, so with a width of 1080 only x < 540
                // starts the joystick, and only if no pointer already holds it.
                if (GameInput.GetMousePoint(i).x < Screen.width / 2 && m_OnHoldIndex == -1)
                {
                    bool isMove = false;
                    // On touch platforms the joystick background jumps to the touch point. This
                    // does not happen during the select-enemy tutorial, which leaves the press
                    // free for selecting.
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        isMove = true;
                        if (TutorialManager.Active && UIGameManager.Active && LevelInfo.Active &&
                            TutorialManager.Active.GetActiveType() == TutorialManager.TutorialIndex.Tutorial_SelectEnemy)
                        {
                            isMove = false;
                        }
                    }

                    if (isMove)
                    {
                        UIGameManager.Active.ChangeJoyStickBGPos(GameInput.GetMousePoint(i));
                        UIGameManager.Active.ChangeJoyStickPos(GameInput.GetMousePoint(i));
                        IsCheckSelectEnmey = false;
                    }
                    // Anchors the stick only if the press is within twice the max offset of the
                    // background centre. With a max offset of 50, a mouse click must land within
                    // 100 px of the fixed background; after a touch move the distance is zero.
                    if (Vector2.Distance(GameInput.GetMousePoint(i), UIGameManager.Active.GetJoyStickBGPos()) <= UIGameManager.Active.GetMaxJoyStickOffset() * 2f)
                    {
                        basePoints[i] = UIGameManager.Active.GetJoyStickBGPos();
                        UIGameManager.Active.ChangeJoyStickPos(GameInput.GetMousePoint(i) - UIGameManager.Active.GetJoyStickBGPos());
                    }
                    // The index takes the hold even outside that radius, but basePoints[i] is then
                    // left unchanged.
                    m_OnHoldIndex = i;
                }
            }
        }

        // Use finger pressed continuatively to adjust joystick moving dir
        for (int i = 0; i < 2; i++)
        {
            if (i == m_OnHoldIndex && GameInput.OnHeld(i))
            {
                currentPoints[i] = GameInput.GetMousePoint(i);
                if (basePoints[i] != INVALID_POS && currentPoints[i] != INVALID_POS)
                {
                    // The anchor must also lie on the left half, which the press check above
                    // already requires.
                    if (basePoints[i].x < Screen.width / 2)
                    {
                        Vector2 delta = currentPoints[i] - basePoints[i];
                        float maxOffset = UIGameManager.Active.GetMaxJoyStickOffset();
                        Vector2 normalizedDelta = delta.normalized;
                        float deltaSqeDis = delta.sqrMagnitude;
                        // Beyond the max offset, the knob is clamped to the rim and moveVec has
                        // unit length. With max 50 and delta (60,80) of length 100, the knob goes
                        // to (30,40) and moveVec to (0.6,0.8).
                        if (deltaSqeDis > maxOffset * maxOffset)
                        {
                            UIGameManager.Active.ChangeJoyStickPos(normalizedDelta * maxOffset);
                            moveVec = normalizedDelta;
                        }
                        else
                        {
                            UIGameManager.Active.ChangeJoyStickPos(GameInput.GetMousePoint(i) - UIGameManager.Active.GetJoyStickBGPos());
                            // Within half the radius the stick gives a fixed half-length
                            // direction: max 50 and delta (10,0) give (0.5,0). Between half and
                            // full it is proportional: delta (40,0) gives (0.8,0). A zero delta
                            // normalizes to zero, so there is no movement.
                            if (deltaSqeDis <= (maxOffset * 0.5f) * (maxOffset * 0.5f))
                            {
                                moveVec = normalizedDelta * 0.5f;
                            }
                            else
                            {
                                moveVec = delta / maxOffset;
                            }
                        }
                    }
                }

            }
        }

        for (int i = 0; i < 2; i++)
        {
            // Releasing the holding pointer clears its points and the joystick graphic and frees
            // the hold slot.
            if (i == m_OnHoldIndex && GameInput.OnReleased(i))
            {
                basePoints[i] = INVALID_POS;
                currentPoints[i] = INVALID_POS;
                UIGameManager.Active.ResetJoyStick();
                m_OnHoldIndex = -1;
            }
        }

        // Check hold state
        if (m_OnHoldIndex != -1)
        {
            for (int i = 0; i < 2; i++)
            {
                if (i == m_OnHoldIndex)
                {
                    // A holder that is neither held nor pressed this frame, such as a cancelled
                    // touch, also loses the hold, but without the point and graphic reset done on
                    // release.
                    if (!GameInput.OnHeld(i) && !GameInput.OnPressed(i) && !GameInput.OnPressed(i))
                    {
                        m_OnHoldIndex = -1;
                    }
                }
            }
        }

        // Move character
        if (LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count > 0)
        {

            // Offline, every current character with both components gets a speed. In network play,
            // characters with no networkView or one not owned locally are skipped.
            for (int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; ++i)
            {
                if (LevelInfo.Active.m_currentCharObjects[i])
                {
                    CharacterAi ai = LevelInfo.Active.m_currentCharObjects[i].GetComponent<CharacterAi>();
                    Actor a = LevelInfo.Active.m_currentCharObjects[i].GetComponent<Actor>();

                    if (Global.IsNetWork && (!a.networkView || (a.networkView && !a.networkView.isMine)))
                    {

                    }
                    else
                    {

                        if (ai && a)
                        {
                            // Touch speed keeps its magnitude, so a half-length moveVec moves the
                            // character at half MOVE_SPEED.
                            ai.m_speed = moveVec * Time.deltaTime * a.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED);
                            if (moveVec != Vector2.zero)
                            {
                                if (TutorialManager.Active)
                                {

                                    TutorialManager.Active.EndTutorial(TutorialManager.TutorialIndex.Tutorial_Move);
                                }

                            }
                            // Cleared so the gamepad or keyboard branch below builds its own
                            // direction. The touch speed already stored stays unless that
                            // direction is non-zero.
                            moveVec = Vector2.zero;

                            // The gamepad path is used only when JoystickCtrl is active, turned on
                            // and reports a joystick; otherwise WASD is read.
                            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.ExistJoystick())
                            {
                                m_speedJoystick = new Vector2(InputAdapter.GetXAxis(), InputAdapter.GetYAxis());

                                if (m_speedJoystick != Vector2.zero)
                                {
                                    moveVec += m_speedJoystick;
                                }

                                if (!LevelInfo.GAME_PAUSE && UIGameManager.Active && JoystickCtrl.Active.CanPressSkillButton)
                                {
                                    // Y, B, A and X map to skill slots 3, 2, 1 and 0, and each
                                    // fires only if more skills than that slot number are
                                    // equipped. With 2 equipped, only A and X work.
                                    if (InputAdapter.GetKeyY())
                                    {
                                        int SkillCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(UICharacterSelect.SelectCharacterType);
                                        if (SkillCount > 3)
                                            UIGameManager.Active.UseSkill(3);
                                    }

                                    if (InputAdapter.GetKeyB())
                                    {
                                        int SkillCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(UICharacterSelect.SelectCharacterType);
                                        if (SkillCount > 2)
                                            UIGameManager.Active.UseSkill(2);
                                    }

                                    if (InputAdapter.GetKeyA())
                                    {
                                        int SkillCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(UICharacterSelect.SelectCharacterType);
                                        if (SkillCount > 1)
                                            UIGameManager.Active.UseSkill(1);
                                    }

                                    if (InputAdapter.GetKeyX())
                                    {
                                        int SkillCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(UICharacterSelect.SelectCharacterType);
                                        if (SkillCount > 0)
                                            UIGameManager.Active.UseSkill(0);
                                    }

                                    // RB calls LevelInfo's ChangeEquip and Select toggles pause,
                                    // both under the same pause and skill-button gate as the
                                    // skills.
                                    if (InputAdapter.GetKeyRB())
                                    {
                                        LevelInfo.Active.ChangeEquip();
                                    }
                                    if (InputAdapter.GetKeySelect())
                                        UIGameManager.Active.SwitchPause();
                                }

                            }
                            else
                            {
                                // Each key adds a unit axis. W+D gives (1,1), while W+S cancels to
                                // zero and leaves the touch speed in place.
                                if (Input.GetKey(KeyCode.W))
                                {
                                    moveVec += new Vector2(0, 1);
                                }
                                if (Input.GetKey(KeyCode.A))
                                {
                                    moveVec += new Vector2(-1, 0);
                                }
                                if (Input.GetKey(KeyCode.S))
                                {
                                    moveVec += new Vector2(0, -1);
                                }
                                if (Input.GetKey(KeyCode.D))
                                {
                                    moveVec += new Vector2(1, 0);
                                }
                            }

                            // Apply move vec
                            if (moveVec != Vector2.zero)
                            {
                                // A non-zero gamepad or keyboard direction is normalized, so it
                                // always moves at full MOVE_SPEED. Gamepad (0.3,0) moves full
                                // speed right and W+D about (0.707,0.707).
                                ai.m_speed = moveVec.normalized * Time.deltaTime * a.GetActorAttr(Attribute.AttributeEnum.MOVE_SPEED);
                            }
                        }
                    }
                }

            }
        }
    }

    /*
	 * ----------------------
	 * Player select methods
	 * ----------------------
	 */

    public static void SelectPlayer(GameObject player)
    {
    }

    /// <summary>
    /// Finds which of m_charObject slots 0 to 3 holds go, checked in the order 0, 2, 1, 3; returns
    /// -1 if none matches.
    /// </summary>
    public static int GetIndexByPlayer(GameObject go)
    {
        if (go == LevelInfo.Active.m_charObject[0])
        {
            return 0;
        }

        if (go == LevelInfo.Active.m_charObject[2])
        {
            return 2;
        }

        if (go == LevelInfo.Active.m_charObject[1])
        {
            return 1;
        }

        if (go == LevelInfo.Active.m_charObject[3])
        {
            return 3;
        }


        return -1;
    }

    void UiShrinkSkillAnimtion(int charIndex)
    {
    }

    void UiExtendSkillAnimtion(int charIndex)
    {
    }
    void UiSkillAnimtion(int charIndex)
    {
    }

    void ProcessSelectEnemy()
    {

        // Selection runs when the UI enables it or the select-enemy tutorial is the active one.
        if (UIGameManager.Active == null
            || (!UIGameManager.Active.IsEnemySelectEnabled() && (!TutorialManager.Active || TutorialManager.Active.GetActiveType() != TutorialManager.TutorialIndex.Tutorial_SelectEnemy)))
        {
            return;
        }
        // Select enemy by mouse/touch
        for (int i = 0; i < 2; i++)
        {
            if (GameInput.OnPressed(i))
            {
                Ray clickedPosition = Camera.main.ScreenPointToRay((Vector3)GameInput.GetMousePoint(i));
                RaycastHit hit;

                // The ray hits only the background layer. The hit point becomes the centre of a
                // 2-unit sphere that gathers colliders on the enemy layer.
                if (Physics.Raycast(clickedPosition, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer(Global.Bg_Layer)))
                {
                    Collider[] enemies = Physics.OverlapSphere(hit.point, 2.0f, 1 << LayerMask.NameToLayer(Global.Enemy_Layer));
                    // maxDis starts at 100 and shrinks to each closer enemy's distance, so the
                    // closest transform wins. An enemy 100 or more units from the hit point is
                    // never chosen.
                    float maxDis = 100;
                    GameObject nearestHitObject = null;
                    foreach (Collider hitCollider in enemies)
                    {
                        float sqrDis = (hit.point - hitCollider.gameObject.transform.position).sqrMagnitude;
                        if (sqrDis < maxDis * maxDis)
                        {
                            nearestHitObject = hitCollider.gameObject;
                            maxDis = Mathf.Sqrt(sqrDis);
                        }
                    }

                    if (nearestHitObject)
                    {
                        SelectEnemy(nearestHitObject);
                        if (LevelInfo.Active)
                        {
                            ++LevelInfo.Active.m_selectEnemyTime;
                        }

                        if (TutorialManager.Active &&
                            TutorialManager.Active.GetSelectEnemy() == nearestHitObject)
                        {
                            TutorialManager.Active.EndTutorial(TutorialManager.TutorialIndex.Tutorial_SelectEnemy);
                        }

                        // Only the first pointer whose press finds an enemy is handled this frame.
                        break;
                    }


                }
            }
        }
    }

    void SelectEnemy(GameObject hit)
    {
        if (Global.IsValidObject(hit) && LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count > 0)
        {
            // Only the first current character receives the selection.
            GameObject targetChar = LevelInfo.Active.m_currentCharObjects[0];

            Actor actorTargetChar = targetChar.GetComponent<Actor>();
            CharacterAi aiTargetChar = targetChar.GetComponent<CharacterAi>();
            if (actorTargetChar && aiTargetChar)
            {
                // Check whether enemy is in attack range
                if (actorTargetChar.IsInAttackRadius(hit.transform.gameObject))
                {
                    actorTargetChar.SetUserSelectTarget(hit.transform.gameObject);
                }

                // At most one aim effect exists per character, since a new one is made only while
                // AimEffectObj is null. Parenting it to the enemy makes it follow that enemy.
                if (aiTargetChar.m_aimEffect && aiTargetChar.AimEffectObj == null)
                {
                    GameObject createdSkillObject = (GameObject)GameObject.Instantiate(aiTargetChar.m_aimEffect, hit.transform.position, hit.transform.rotation);
                    aiTargetChar.AimEffectObj = createdSkillObject;
                    createdSkillObject.transform.parent = hit.transform;
                    ValkyrieEffect effect = createdSkillObject.GetComponent<ValkyrieEffect>();
                    if (effect)
                    {
                        effect.SetSelfDestroy(true);
                    }
                }
            }
        }
    }
}
