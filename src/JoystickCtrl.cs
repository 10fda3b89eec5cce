/*
 * Drives gamepad navigation over on-screen menu buttons. Screens register buttons into per-region
 * ArrayLists of ButtonParams, and SetButtonSequence links each button to its nearest neighbour in
 * four directions. The HandleKey methods move curButton along those links, or, in the shop screen,
 * jump between regions by fixed rules. Update only counts down per-key cooldowns, and the
 * UpdateControl methods act on a key only when its cooldown is zero and then re-arm it. Confirm
 * sends the selected button's method name and args as a message to whichever screen controller is
 * active, and ShowArrow places a pointer next to the selection; one instance survives scene loads
 * and is exposed through Active.
 */
using UnityEngine;
using System;
using System.Collections;
using StriveEnums;

/*
PS: If you want to add a new button to a BG list or scene, you should know more about coordinate.
*/
public class JoystickCtrl : MonoBehaviour {
    /// <summary>
    /// Weights for SetButtonSequence's score: hx scales the offset along the direction being
    /// searched and vx the offset across it. A diagonal candidate is therefore ranked mostly by how
    /// far it sits off the axis, not by how far along it lies.
    /// </summary>
    private const float hx = 0.01f;
    private const float hy = 1f;
    private const float vx = 1f;
    /// <summary>
    /// vy scales the distance to a button treated as sharing the current button's column, that is
    /// within diff on x.
    /// </summary>
    private const float vy = 0.01f;
    
    /// <summary>
    /// Tolerance in screen units for treating two buttons as sharing a row or column. For example,
    /// an offset of (6, 40) counts as straight along y, while (11, 40) is handled as diagonal.
    /// </summary>
    private const float diff = 10f;
    
    /// <summary>
    /// Region of the screen the selection is in. When the current button has no link in the pressed
    /// direction, the handlers use this, together with curWindowState, to choose which list to jump
    /// to.
    /// </summary>
    public enum ButtonGroup {
		None,
		MenuGroup,
		CharacterGroup,
		LeftGroup,
		TopGroup,
        RightGroup,
        DownGroup,
        ScrollGroup,
        SkillGroup,
        MapGroup,
        SelectGroup,
        LanWanGroup,
        WaitGroup
    };
    
    /// <summary>
    /// Screen or popup that is showing; the handlers in this class branch only on AboutOpen,
    /// AchievementOpen and ShopScene.
    /// </summary>
    public enum WindowState {
        None,
        CharacterScene,
        OptionOpen,
        AboutOpen,
        AchievementOpen,
        QuitOpen,
        ExploderBuy,
        NotEnough,
		ShopScene,
        CharacterUpgrade,
        WeaponPreview,
        WeaponUpgrade,
        OutfitsPreview,
		ComponentPreview,
		ComponentUpgrade,
		SkillUpgrade,
        TurretUpgrade,
        BankExchange,
        LanWanMenuOpen,
        PasswordOpen,
        TurretEquipOpen,
        MenuOpen,
        GameScene
    };
    
    [HideInInspector] public bool IsMiddleScrolling = false;
    [HideInInspector] public bool IsLeftScrolling = false;
    [HideInInspector] public bool IsAchieveScrolling = false;
    /// <summary>
    /// Number of items per row in the scroll grid; GetScrollLineNum divides by it.
    /// </summary>
    [HideInInspector] public int ScrollColCount = 0;
    /// <summary>
    /// Played by HandleKeyNo, and only when a submenu is open.
    /// </summary>
    public AudioSource BackSound;
    /// <summary>
    /// Played when a shoulder button changes the map while the selection is in MapGroup.
    /// </summary>
    public AudioSource ChangeMapSound;

    /* global Buttons list. */
    public ArrayList characterBG;
    /// <summary>
    /// Each list holds ButtonParams only, because the handlers cast entries directly. All of them
    /// stay null until Start creates them.
    /// </summary>
    public ArrayList leftBG;
    public ArrayList topBG;
    public ArrayList rightBG;
    public ArrayList downBG;
    public ArrayList scrollBG;
    public ArrayList skillBG;
    public ArrayList mapBG;
    public ArrayList selectBG;
    public ArrayList lanwanBG;
    public ArrayList waitBG;
    public ArrayList menuBG;
    
    /// <summary>
    /// Remembered selections in the shop's left list and middle scroll grid, so that returning to a
    /// region restores the earlier choice instead of its first entry. This class sets them only
    /// when a handler moves out of that region.
    /// </summary>
    public ButtonParams prevButtonLeft = null;
    public ButtonParams prevButtonMiddle = null;
    
    [HideInInspector] public WindowState prevWindowState = WindowState.None;
    [HideInInspector] public ButtonGroup prevButtonGroup = ButtonGroup.None;
    [HideInInspector] public ButtonParams prevButton = null;
    
    /// <summary>
    /// The handlers read curWindowState, but this class never assigns it. curButton is the
    /// selection every handler moves; while it is null, confirm and Left/Right do nothing, and
    /// Up/Down only scroll the About list.
    /// </summary>
    [HideInInspector] public WindowState curWindowState = WindowState.None;
    [HideInInspector] public ButtonGroup curButtonGroup = ButtonGroup.None;
    [HideInInspector] public ButtonParams curButton = null;
    
    /// <summary>
    /// Item indices in the achievement list, the shop left list and the shop grid. Up and Down keep
    /// them in step with the selection and clamp them to the range 0 to Count-1.
    /// </summary>
    [HideInInspector] public int AchievementScrollIndex = 0;
    [HideInInspector] public int LeftScrollIndex = 0;
    [HideInInspector] public int MiddleScrollIndex = 0;
    
    /// <summary>
    /// When false, ShowArrow returns without changing the arrows.
    /// </summary>
    [HideInInspector] public bool HasJoystick = true;
    [HideInInspector] public bool TurnOn = true;
    [HideInInspector] public bool LastNewMission = true;
    [HideInInspector] public bool CanPressSkillButton = true;
    /// <summary>
    /// Cleared in Start and flipped by each Q press in UpdateControlJoystickPluginTest.
    /// </summary>
    [HideInInspector] public bool HasJoystickTest = true;
    /// <summary>
    /// Per-key cooldowns in seconds, counted down by Update. A key acts only when its timer is
    /// exactly 0, so the initial 1 means each key is ignored for about the first second.
    /// </summary>
    private float timeUp = 1f;
    private float timeDown = 1f;
    private float timeLeft = 1f;
    private float timeRight = 1f;
    private float timeA = 1f;
    private float timeB = 1f;
    private float timeLB = 1f;
    private float timeRB = 1f;
    private float timeQ = 1f;
    /// <summary>
    /// Value each timer is reset to after a key acts, which allows at most one action per key every
    /// 0.2 seconds, about five per second.
    /// </summary>
    private float timeInterval = 0.2f;

    public static JoystickCtrl Active = null;
    
    /// <summary>
    /// Renames the object to the class name and marks it to persist across scene loads. Duplicates
    /// are removed later, in Start.
    /// </summary>
    private void Awake() {
        gameObject.name = this.GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// A second instance finds Active already set and destroys itself, so the first instance keeps
    /// its lists and selection across scenes. Because the lists are created here, registering
    /// buttons before Start has run finds null lists.
    /// </summary>
    private void Start() {
        if (Active != null) {
            Destroy(gameObject);
            return;
        }
        characterBG = new ArrayList();
        leftBG = new ArrayList();
        topBG = new ArrayList();
        rightBG = new ArrayList();
        downBG = new ArrayList();
        scrollBG = new ArrayList();
        skillBG = new ArrayList();
        mapBG = new ArrayList();
        selectBG = new ArrayList();
        lanwanBG = new ArrayList();
        waitBG = new ArrayList();
        menuBG = new ArrayList();
        HasJoystickTest = false;
        Active = this;
    }
    
    /// <summary>
    /// Counts each cooldown down by frame time until it reaches zero; no input is read here.
    /// </summary>
    private void Update() {
        if (timeUp > 0f) {
            timeUp -= Time.deltaTime;
            // Clamped to exactly 0 because the UpdateControl methods test timer == 0f. A timer
            // left slightly negative would never match, and the key would stay dead.
            if (timeUp <= 0f) {
                timeUp = 0f;
            }
        }
        if (timeDown > 0f) {
            timeDown -= Time.deltaTime;
            if (timeDown <= 0f) {
                timeDown = 0f;
            }
        }
        if (timeLeft > 0f) {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f) {
                timeLeft = 0f;
            }
        }
        if (timeRight > 0f) {
            timeRight -= Time.deltaTime;
            if (timeRight <= 0f) {
                timeRight = 0f;
            }
        }
        if (timeA > 0f) {
            timeA -= Time.deltaTime;
            if (timeA <= 0f) {
                timeA = 0f;
            }
        }
        if (timeB > 0f) {
            timeB -= Time.deltaTime;
            if (timeB <= 0f) {
                timeB = 0f;
            }
        }
        if (timeLB > 0f) {
            timeLB -= Time.deltaTime;
            if (timeLB <= 0f) {
                timeLB = 0f;
            }
        }
        if (timeRB > 0f) {
            timeRB -= Time.deltaTime;
            if (timeRB <= 0f) {
                timeRB = 0f;
            }
        }
        if (timeQ > 0f) {
            timeQ -= Time.deltaTime;
            if (timeQ <= 0f) {
                timeQ = 0f;
            }
        }
    }
    
    private GameObject arrowLeft;
    private GameObject arrowRight;
    
    /// <summary>
    /// Creates the left and right pointer objects from Resources and hides them. ShowArrow and
    /// HideArrow work on these instances, so this call must come first for a pointer to appear.
    /// </summary>
    public void InitArrow() {
        arrowLeft = Instantiate(Resources.Load("UI/Global/JoystickPointerLeft")) as GameObject;
        arrowRight = Instantiate(Resources.Load("UI/Global/JoystickPointerRight")) as GameObject;
        if (arrowLeft) {
            arrowLeft.SetActiveRecursively(false);
        }
        if (arrowRight) {
            arrowRight.SetActiveRecursively(false);
        }
    }
    
    public void HideArrow() {
        if (arrowLeft) {
            arrowLeft.SetActiveRecursively(false);
        }
        if (arrowRight) {
            arrowRight.SetActiveRecursively(false);
        }
    }
    
    /// <summary>
    /// Shows one pointer beside curButton and hides the other, or hides both when nothing is
    /// selected. It does nothing without a joystick or while a shop guide is active.
    /// </summary>
    public void ShowArrow() {
        if (!HasJoystick) {
            return;
        }
        if (ShopGuideManager.Active && ShopGuideManager.Active.IsActive()) {
            return;
        }
        if (curButton != null) {
            // Integer arithmetic: with a width of 1024, 4096/5 gives 819. Buttons at or left of
            // that x get the left pointer, and buttons further right get the right pointer.
            if (curButton.position.x <= Screen.width * 4 / 5) {
                if (arrowLeft.transform.FindChild("JoystickPointerLeft").GetComponent<EZScreenPlacement>() == null) {
                    Debug.LogError("Error! Arrow object didn't attach EZScreenPlacement");
                }
                // The left pointer is placed 80 units to the right of the button's position. A
                // ReturnGroup button raises it by 25, and a TapRewardButton moves it to (+180,
                // -30).
                float dx = 80f;
                float dy = 0f;
                if (curButton.method.Equals("ReturnGroup")) {
                    dy = 25;
                } else if (curButton.method.Equals("TapRewardButton")) {
                    dx += 100;
                    dy -= 30;
                }
                if (arrowLeft) {
                    arrowLeft.transform.FindChild("JoystickPointerLeft").GetComponent<EZScreenPlacement>()
                              .PositionOnScreen(curButton.position + new Vector3(dx, dy, 0f));
                    arrowLeft.SetActiveRecursively(true);
                }
                if (arrowRight) {
                    arrowRight.SetActiveRecursively(false);
                }
            } else {
                if (arrowRight.transform.FindChild("JoystickPointerRight").GetComponent<EZScreenPlacement>() == null) {
                    Debug.LogError("Error! Arrow object didn't attach EZScreenPlacement:");
                }
                // The right pointer mirrors this at 80 units to the left, and a NextGroup button
                // raises it by 25.
                float dx = -80f;
                float dy = 0f;
                if (curButton.method.Equals("NextGroup")) {
                    dy = 25;
                }
                if (arrowRight) {
                    arrowRight.transform.FindChild("JoystickPointerRight").GetComponent<EZScreenPlacement>()
                               .PositionOnScreen(curButton.position + new Vector3(dx, dy, 0f));
                    arrowRight.SetActiveRecursively(true);
                }
                if (arrowLeft) {
                    arrowLeft.SetActiveRecursively(false);
                }
            }
        } else {
            if (arrowLeft) {
                arrowLeft.SetActiveRecursively(false);
            }
            if (arrowRight) {
                arrowRight.SetActiveRecursively(false);
            }
        }
    }
    
    /// <summary>
    /// Packs a GameObject with the message name and argument that confirm will send. It records the
    /// object's screen position for SetButtonSequence and ShowArrow, and its button component for
    /// click sounds.
    /// </summary>
    private ButtonParams BuildButtonParams(GameObject obj, string method, object args) {
        ButtonParams buttonParams = new ButtonParams();
        if (obj.GetComponent<EZScreenPlacement>() == null) {
            Debug.LogError("Error! Added an object without EZScreenPlacement: " + obj.GetComponent<EZScreenPlacement>());
        }
        // ScreenCoord is adjusted by GetOffset according to the sprite's anchor, so buttons with
        // different anchors compare consistently.
        buttonParams.position = obj.GetComponent<EZScreenPlacement>().ScreenCoord + GetOffset(obj);
        buttonParams.commonButton = null;
        buttonParams.radioButton = null;
        // Search order: a UIButton on the object, then a UIRadioBtn, then a UIButton in the
        // children, then a UIRadioBtn in the children. A hidden match leaves both fields null, so
        // confirming that button plays no click sound.
        if (obj.GetComponent<UIButton>() != null) {
            if (!obj.GetComponent<UIButton>().IsHidden()) {
                buttonParams.commonButton = obj.GetComponent<UIButton>();
            }
        } else if (obj.GetComponent<UIRadioBtn>()!= null) {
            if (!obj.GetComponent<UIRadioBtn>().IsHidden()) {
                buttonParams.radioButton = obj.GetComponent<UIRadioBtn>();
            }
        } else if (obj.GetComponentInChildren<UIButton>() != null) {
            if (!obj.GetComponentInChildren<UIButton>().IsHidden()) {
                buttonParams.commonButton = obj.GetComponentInChildren<UIButton>();
            }
        } else if (obj.GetComponentInChildren<UIRadioBtn>() != null) {
            if (!obj.GetComponentInChildren<UIRadioBtn>().IsHidden()) {
                buttonParams.radioButton = obj.GetComponentInChildren<UIRadioBtn>();
            }
        }
        buttonParams.gameObjSelf = obj;
        buttonParams.method = method;
        buttonParams.args = args;
        return buttonParams;
    }
    
    /// <summary>
    /// Shifts a position by the sprite's width and height away from its anchor corner or edge. For
    /// example, BOTTOM_LEFT with width 100 and height 40 gives (100, 40, 0). Other anchors, and
    /// objects without a SpriteRoot, get zero.
    /// </summary>
    private Vector3 GetOffset(GameObject go) {
        SpriteRoot sprite = go.GetComponent<SpriteRoot>();
        if (sprite) {
            switch (sprite.Anchor) {
            case SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER:
                return new Vector3(0f, sprite.height, 0f);
            case SpriteRoot.ANCHOR_METHOD.BOTTOM_LEFT:
                return new Vector3(sprite.width, sprite.height, 0f);
            case SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT:
                return new Vector3(-sprite.width, sprite.height, 0f);
            case SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT:
                return new Vector3(sprite.width, 0f, 0f);
            case SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT:
                return new Vector3(-sprite.width, 0f, 0f);
            case SpriteRoot.ANCHOR_METHOD.UPPER_CENTER:
                return new Vector3(0f, -sprite.height, 0f);
            case SpriteRoot.ANCHOR_METHOD.UPPER_LEFT:
                return new Vector3(sprite.width, -sprite.height, 0f);
            case SpriteRoot.ANCHOR_METHOD.UPPER_RIGHT:
                return new Vector3(-sprite.width, -sprite.height, 0f);
            }
        }
        return Vector3.zero;
    }
    
    /// <summary>
    /// Appends without checking for duplicates, so registering the same method and args twice gives
    /// two entries at the same position.
    /// </summary>
    public void AddToButtonGroup(GameObject obj, string method, object args, ArrayList buttonGroup) {
        ButtonParams buttonParams = BuildButtonParams(obj, method, args);
        buttonGroup.Add(buttonParams);
    }
    
    /// <summary>
    /// Adds only when no entry has the same method and args, as GetPosition decides, so repeated
    /// registration keeps a single entry.
    /// </summary>
    public void AddToTotalGroup(GameObject obj, string method, object args, ArrayList buttonGroup) {
        if (GetPosition(method, args, buttonGroup) == -1) {
            ButtonParams buttonParams = BuildButtonParams(obj, method, args);
            buttonGroup.Add(buttonParams);
        }
    }
    
    /// <summary>
    /// Matches on method and on args in the same way as GetPosition. The scan keeps going, so the
    /// last match found is the one removed, and at most one entry is removed per call.
    /// </summary>
    public void RemoveFromButtonGroup(string methodName, object args, ArrayList buttonGroup) {
		ButtonParams tempButtonParams = null;
		for (int i = 0; i < buttonGroup.Count; i ++) {
			ButtonParams buttonParams = (ButtonParams)buttonGroup[i];
			if (buttonParams.method.Equals(methodName)) {
                if (buttonParams.args == null) {
                    if (args == null) {
                        tempButtonParams = buttonParams;
                    }
                } else if (buttonParams.args.Equals(args)) {
					tempButtonParams = buttonParams;
				}
			}
		}
		if (tempButtonParams != null) {
	        buttonGroup.Remove(tempButtonParams);
        }
    }
    
    public void ClearButtonGroup(ArrayList buttonGroup) {
        buttonGroup.Clear();
    }
    
    /// <summary>
    /// Returns the index of the first entry whose method matches and whose args are both null or
    /// Equal, so boxed numbers of the same value match. Returns -1 when nothing matches.
    /// </summary>
    public int GetPosition(string methodName, object args, ArrayList buttonGroup) {
		for (int i = 0; i < buttonGroup.Count; i ++) {
			ButtonParams buttonParams = (ButtonParams)buttonGroup[i];
			if (buttonParams.method.Equals(methodName)) {
                if (buttonParams.args == null) {
                    if (args == null) {
                        return i;
                    }
                } else if (buttonParams.args.Equals(args)) {
					return i;
				}
			}
		}
		return -1;
    }
    
    /// <summary>
    /// Integer division turns a flat item index into a row number: position 7 with ScrollColCount 3
    /// gives row 2. ScrollColCount must be non-zero, because integer division by zero throws.
    /// </summary>
    public int GetScrollLineNum(int position) {
        return (int)(position / ScrollColCount);
    }

    /// <summary>
    /// For every button in the list, finds the best neighbour in each of four directions by
    /// comparing it with every other button, so the cost grows with the square of the list size.
    /// Links exist only between buttons of the same list, and only as of this call; buttons added
    /// later have no links and are not linked to.
    /// </summary>
    public void SetButtonSequence(ArrayList list) {
        foreach (ButtonParams curParams in list) {
            float wMin = float.PositiveInfinity;
            float sMin = float.PositiveInfinity;
            float aMin = float.PositiveInfinity;
            float dMin = float.PositiveInfinity;
            ButtonParams wObj = null;
            ButtonParams sObj = null;
            ButtonParams aObj = null;
            ButtonParams dObj = null;
            foreach (ButtonParams relParams in list) {
                // Buttons at exactly the same position are skipped, so they never link to each
                // other.
                if (!curParams.position.Equals(relParams.position)) {
                    Vector3 relParam = relParams.position - curParams.position;
                    // A button within diff on x and with larger y is a same-column candidate. It
                    // is scored into sMin and kept as wObj, which HandleKeyUp follows; smaller y
                    // goes through wMin to sObj, which HandleKeyDown follows.
                    if (Mathf.Abs(relParam.x) <= diff && relParam.y > 0f) {
                        float dist = vy * relParam.y;
                        if (dist < sMin) {
                            sMin = dist;
                            wObj = relParams;
                        }
                    } else if (Mathf.Abs(relParam.x) <= diff && relParam.y < 0f) {
                        float dist = vy * -relParam.y;
                        if (dist < wMin) {
                            wMin = dist;
                            sObj = relParams;
                        }
                    } else if (relParam.x > 0f && Mathf.Abs(relParam.y) <= diff) {
                        float dist = hx * relParam.x;
                        if (dist < dMin) {
                            dMin = dist;
                            dObj = relParams;
                        }
                    } else if (relParam.x < 0f && Mathf.Abs(relParam.y) <= diff) {
                        float dist = hx * -relParam.x;
                        if (dist < aMin) {
                            aMin = dist;
                            aObj = relParams;
                        }
                    } else if (relParam.x > 0f && relParam.y > 0f) {
                        float distX = hx * relParam.x + vx * relParam.y;
                        float distY = vx * relParam.x + hx * relParam.y;
                        if (distX < dMin) {
                            dMin = distX;
                            dObj = relParams;
                        }
                        if (distY < sMin) {
                            sMin = distY;
                            wObj = relParams;
                        }
                    } else if (relParam.x > 0f && relParam.y < 0f) {
                        float distX = hx * relParam.x + vx * -relParam.y;
                        float distY = vx * relParam.x + hx * -relParam.y;
                        if (distX < dMin) {
                            dMin = distX;
                            dObj = relParams;
                        }
                        if (distY < wMin) {
                            wMin = distY;
                            sObj = relParams;
                        }
                    } else if (relParam.x < 0f && relParam.y > 0f) {
                        float distX = hx * -relParam.x + vx * relParam.y;
                        float distY = vx * -relParam.x + hx * relParam.y;
                        if (distX < aMin) {
                            aMin = distX;
                            aObj = relParams;
                        }
                        if (distY < sMin) {
                            sMin = distY;
                            wObj = relParams;
                        }
                    } else if (relParam.x < 0f && relParam.y < 0f) {
                        float distX = hx * -relParam.x + vx * -relParam.y;
                        float distY = vx * -relParam.x + hx * -relParam.y;
                        if (distX < aMin) {
                            aMin = distX;
                            aObj = relParams;
                        }
                        if (distY < wMin) {
                            wMin = distY;
                            sObj = relParams;
                        }
                    } else {
                        //do nothing
                    }
                }
            }
            // A direction with no candidate stays null, which sends the handlers to their
            // cross-region rules.
            curParams.wObj = wObj;
            curParams.sObj = sObj;
            curParams.aObj = aObj;
            curParams.dObj = dObj;
        }
    }
    
    /// <summary>
    /// Each direction has its own cooldown and is checked separately, so two directions pressed in
    /// the same frame both act, in the order up, down, left, right.
    /// </summary>
    public void UpdateControlDirection() {
        if (timeUp == 0f && InputAdapter.GetKeyUp()) {
            timeUp = timeInterval;
            HandleKeyUp();
        }
        if (timeDown == 0f && InputAdapter.GetKeyDown()) {
            timeDown = timeInterval;
            HandleKeyDown();
        }
        if (timeLeft == 0f && InputAdapter.GetKeyLeft()) {
            timeLeft = timeInterval;
            HandleKeyLeft();
        }
        if (timeRight == 0f && InputAdapter.GetKeyRight()) {
            timeRight = timeInterval;
            HandleKeyRight();
        }
    }
    
    public void UpdateControlAB() {
        if (timeA == 0f && InputAdapter.GetKeyA()) {
            timeA = timeInterval;
            HandleKeyYes();
        }
        if (timeB == 0f && InputAdapter.GetKeyB()) {
            timeB = timeInterval;
            HandleKeyNo();
        }
    }
    
    /// <summary>
    /// The cooldown is re-armed even when the selection is not in MapGroup, so a press outside the
    /// map still blocks that shoulder for 0.2 seconds.
    /// </summary>
    public void UpdateControlShoulder() {
        if (timeLB == 0f && InputAdapter.GetKeyLB()) {
            timeLB = timeInterval;
            if (curButtonGroup == ButtonGroup.MapGroup && UIShop.Active) {
                PlayButtonSound(ChangeMapSound);
                UIShop.Active.SendMessage("ChangeMapSelectSub", SendMessageOptions.DontRequireReceiver);
            }
        }
        if (timeRB == 0f && InputAdapter.GetKeyRB()) {
            timeRB = timeInterval;
            if (curButtonGroup == ButtonGroup.MapGroup && UIShop.Active) {
                PlayButtonSound(ChangeMapSound);
                UIShop.Active.SendMessage("ChangeMapSelectAdd", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    public void UpdateControlJoystickPluginTest() {
        if (timeQ == 0f && InputAdapter.GetKeyQ()) {
            timeQ = timeInterval;
            HasJoystickTest = !HasJoystickTest;
        }
    }
    
    /// <summary>
    /// Reads ten keys directly, with no cooldowns, including X and Y, which no handler here uses.
    /// </summary>
    public bool PressAnyKey() {
        return InputAdapter.GetKeyA() || InputAdapter.GetKeyB() || InputAdapter.GetKeyX() || InputAdapter.GetKeyY() ||
            InputAdapter.GetKeyLB() || InputAdapter.GetKeyRB() || InputAdapter.GetKeyUp() || InputAdapter.GetKeyDown() || InputAdapter.GetKeyLeft() || InputAdapter.GetKeyRight();
    }
    
    /// <summary>
    /// Moves the selection upward. With no selection it only scrolls the About list. Otherwise it
    /// follows wObj, with special scrolling in the achievement and shop lists, or jumps between
    /// shop regions when wObj is null, and then repositions the pointer.
    /// </summary>
    public void HandleKeyUp() {
        if (curButton == null) {
            // Steps the About list by 0.2 of its range and clamps it to 0..1.
            if (curWindowState == WindowState.AboutOpen) {
                UIScrollList scrollList = UICharacterSelect.Active.m_AboutScollList.GetComponent<UIScrollList>();
                scrollList.ScrollPosition -= 0.2f;
                if (scrollList.ScrollPosition < 0f) {
                    scrollList.ScrollListTo(0f);
                } else if (scrollList.ScrollPosition > 1f) {
                    scrollList.ScrollListTo(1f);
                }
            }
            return;
        } else {
            if (curButton.wObj != null) {
                if (curWindowState == WindowState.AchievementOpen) {
                    switch (curButtonGroup) {
                        case ButtonGroup.MenuGroup: {
                            UIScrollList scrollList = UICharacterSelect.Active.m_achievementSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            object args = curButton.wObj.args;
                            // The pre-decrement changes the field before Max clamps it, so from 0
                            // it goes to -1 and back to 0.
                            AchievementScrollIndex = Mathf.Max(0, --AchievementScrollIndex);

                            scrollList.ScrollToItem(AchievementScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UICharacterSelect.Active.ScrollAchievementPanelAuto();
                            // After the panel scroll, the new selection is looked up in menuBG by
                            // the neighbour's args instead of taking wObj itself. If nothing
                            // matches, control falls through to follow wObj directly.
                            foreach (ButtonParams tempButtonParams in menuBG) {
                                if (tempButtonParams.args.Equals(args)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.MenuGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                        }
                            break;
                        default:
                            break;
                    }
                } else if (curWindowState == WindowState.ShopScene) {
                    switch (curButtonGroup) {
                        // Left-list entries are matched by method name, while the grid entries
                        // below are matched by args.
                        case ButtonGroup.LeftGroup: {
                            UIScrollList scrollList = UIShop.Active.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            string method = curButton.wObj.method;
                            LeftScrollIndex = Mathf.Max(0, --LeftScrollIndex);
                            
                            scrollList.ScrollToItem(LeftScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UIShop.Active.ScrollButtonListPanelAuto();
                            foreach (ButtonParams tempButtonParams in leftBG) {
                                if (tempButtonParams.method.Equals(method)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.LeftGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                            break;
                        }
                        case ButtonGroup.ScrollGroup: {
                            UIScrollList scrollList = UIShop.Active.m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            object args = curButton.wObj.args;
                            MiddleScrollIndex = Mathf.Max(0, --MiddleScrollIndex);

                            scrollList.ScrollToItem(MiddleScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UIShop.Active.ScrollShopPanelAuto(curButton.method);
                            foreach (ButtonParams tempButtonParams in scrollBG) {
                                if (tempButtonParams.args.Equals(args)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.ScrollGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                            break;
                        }
                        default:
                            break;
                    }
                }
                // Direct link for all other cases. curButtonGroup is left unchanged, because links
                // never cross lists.
                curButton = curButton.wObj;
            } else {
                // Shop rules for a button with nothing above it: from the grid the selection goes
                // to the first top button and the grid position is remembered, and from the right
                // group nothing happens.
                if (curWindowState == WindowState.ShopScene) {
                    switch (curButtonGroup) {
                        case ButtonGroup.RightGroup:
                            break;
                        case ButtonGroup.ScrollGroup:
                            if (topBG.Count > 0) {
                                prevButtonMiddle = curButton;
                                curButton = (ButtonParams)topBG[0];
                                curButtonGroup = ButtonGroup.TopGroup;
                            }
                            break;
                        case ButtonGroup.DownGroup:
                            // From the bottom row, the leftmost button (no aObj) returns to the
                            // remembered left-list button, and the rightmost (no dObj) goes to the
                            // first right-group button.
                            if (curButton.aObj == null) {
                                if (leftBG.Count > 0) {
                                    curButton = prevButtonLeft;
                                    curButtonGroup = ButtonGroup.LeftGroup;
                                }
                            } else if (curButton.dObj == null) {
                                if (rightBG.Count > 0) {
                                    curButton = (ButtonParams)rightBG[0];
                                    curButtonGroup = ButtonGroup.RightGroup;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        ShowArrow();
    }
    
    /// <summary>
    /// Mirror of HandleKeyUp for the downward direction, using sObj and incrementing the scroll
    /// indices.
    /// </summary>
    public void HandleKeyDown() {
        if (curButton == null) {
            if (curWindowState == WindowState.AboutOpen) {
                UIScrollList scrollList = UICharacterSelect.Active.m_AboutScollList.GetComponent<UIScrollList>();
                scrollList.ScrollPosition += 0.2f;
                if (scrollList.ScrollPosition < 0f) {
                    scrollList.ScrollListTo(0f);
                } else if (scrollList.ScrollPosition > 1f) {
                    scrollList.ScrollListTo(1f);
                }
            }
            return;
        } else {
            if (curButton.sObj != null) {
                if (curWindowState == WindowState.AchievementOpen) {
                    switch (curButtonGroup) {
                        case ButtonGroup.MenuGroup: {
                            UIScrollList scrollList = UICharacterSelect.Active.m_achievementSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            object args = curButton.sObj.args;
                            // The index is capped at the list's Count-1 after the pre-increment,
                            // so at the last item it stays there.
                            AchievementScrollIndex = Mathf.Min(++AchievementScrollIndex, scrollList.Count - 1);

                            scrollList.ScrollToItem(AchievementScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UICharacterSelect.Active.ScrollAchievementPanelAuto();
                            foreach (ButtonParams tempButtonParams in menuBG) {
                                if (tempButtonParams.args.Equals(args)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.MenuGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                        }
                            break;
                        default:
                            break;
                    }
                } else if (curWindowState == WindowState.ShopScene) {
                    switch (curButtonGroup) {
                        case ButtonGroup.LeftGroup: {
                            UIScrollList scrollList = UIShop.Active.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            string method = curButton.sObj.method;
                            LeftScrollIndex = Mathf.Min(++LeftScrollIndex, scrollList.Count - 1);
                            
                            scrollList.ScrollToItem(LeftScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UIShop.Active.ScrollButtonListPanelAuto();
                            foreach (ButtonParams tempButtonParams in leftBG) {
                                if (tempButtonParams.method.Equals(method)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.LeftGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                            break;
                        }
                        case ButtonGroup.ScrollGroup: {
                            UIScrollList scrollList = UIShop.Active.m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                            object args = curButton.sObj.args;
                            MiddleScrollIndex = Mathf.Min(++MiddleScrollIndex, scrollList.Count - 1);
                            
                            scrollList.ScrollToItem(MiddleScrollIndex, 0f);
                            scrollList.ScrollListTo(scrollList.AutoScrollPos);
                            UIShop.Active.ScrollShopPanelAuto(curButton.method);
                            foreach (ButtonParams tempButtonParams in scrollBG) {
                                if (tempButtonParams.args.Equals(args)) {
                                    curButton = tempButtonParams;
                                    curButtonGroup = ButtonGroup.ScrollGroup;
                                    ShowArrow();
                                    return;
                                }
                            }
                            break;
                        }
                        default:
                            break;
                    }
                }
                curButton = curButton.sObj;
            } else {
                if (curWindowState == WindowState.ShopScene) {
                    switch (curButtonGroup) {
                        // From the bottom of the left list, the selection moves to the first
                        // bottom-row button and the left position is remembered for the way back.
                        case ButtonGroup.LeftGroup:
                            if (downBG.Count > 0) {
                                prevButtonLeft = curButton;
                                curButton = (ButtonParams)downBG[0];
                                curButtonGroup = ButtonGroup.DownGroup;
                            }
                            break;
                        // From the top group, the selection returns to the remembered grid button.
                        case ButtonGroup.TopGroup:
                            if (scrollBG.Count > 0) {
                                curButton = prevButtonMiddle;
                                curButtonGroup = ButtonGroup.ScrollGroup;
                            }
                            break;
                        // From the right group, the selection moves to the last bottom-row button.
                        case ButtonGroup.RightGroup:
                            if (downBG.Count > 0) {
                                curButton = (ButtonParams)downBG[downBG.Count - 1];
                                curButtonGroup = ButtonGroup.DownGroup;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        ShowArrow();
    }
    
    /// <summary>
    /// Follows aObj when there is one; otherwise, in the shop, moves between regions and remembers
    /// the grid position when leaving it.
    /// </summary>
    public void HandleKeyLeft() {
        if (curButton == null) {
            return;
        }
        if (curButton.aObj != null) {
            curButton = curButton.aObj;
        } else {
            if (curWindowState == WindowState.ShopScene) {
                switch (curButtonGroup) {
                    case ButtonGroup.TopGroup:
                        break;
                    // From the right group, the remembered grid button is preferred, and the
                    // remembered left-list button is used only when the grid is empty.
                    case ButtonGroup.RightGroup:
                        if (scrollBG.Count > 0) {
                            curButton = prevButtonMiddle;
                            curButtonGroup = ButtonGroup.ScrollGroup;
                        } else if (leftBG.Count > 0) {
                            curButton = prevButtonLeft;
                            curButtonGroup = ButtonGroup.LeftGroup;
                        }
                        break;
                    case ButtonGroup.ScrollGroup:
                        if (leftBG.Count > 0) {
                            prevButtonMiddle = curButton;
                            curButton = prevButtonLeft;
                            curButtonGroup = ButtonGroup.LeftGroup;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        ShowArrow();
    }
    
    /// <summary>
    /// Follows dObj when there is one. Otherwise, in the shop, moves rightward between regions,
    /// remembering the left or grid position when leaving it.
    /// </summary>
    public void HandleKeyRight() {
        if (curButton == null) {
            return;
        }
        if (curButton.dObj != null) {
            // The level-up button skips its own right neighbour and goes to the last bottom-row
            // button whenever the bottom row has entries.
            if (curButton.method.Equals("TapCharacterLevelUpButton")) {
                if (downBG.Count > 0) {
                    curButton = (ButtonParams)downBG[downBG.Count - 1];
                    curButtonGroup = ButtonGroup.DownGroup;
                } else {
                    curButton = curButton.dObj;
                }
            } else {
                curButton = curButton.dObj;
            }
        } else {
            if (curWindowState == WindowState.ShopScene) {
                switch (curButtonGroup) {
                    // From the left list, the remembered grid button is preferred, and the first
                    // right-group button is used when the grid is empty.
                    case ButtonGroup.LeftGroup:
                        if (scrollBG.Count > 0) {
                            prevButtonLeft = curButton;
                            curButton = prevButtonMiddle;
                            curButtonGroup = ButtonGroup.ScrollGroup;
                        } else if (rightBG.Count > 0) {
                            prevButtonLeft = curButton;
                            curButton = (ButtonParams)rightBG[0];
                            curButtonGroup = ButtonGroup.RightGroup;
                        }
                        break;
                    case ButtonGroup.TopGroup:
                        if (rightBG.Count > 0) {
                            curButton = (ButtonParams)rightBG[0];
                            curButtonGroup = ButtonGroup.RightGroup;
                        }
                        break;
                    case ButtonGroup.RightGroup:
                        if (downBG.Count > 0) {
                            curButton = (ButtonParams)downBG[downBG.Count - 1];
                            curButtonGroup = ButtonGroup.DownGroup;
                        }
                        break;
                    case ButtonGroup.ScrollGroup:
                        if (rightBG.Count > 0) {
                            prevButtonMiddle = curButton;
                            curButton = (ButtonParams)rightBG[0];
                            curButtonGroup = ButtonGroup.RightGroup;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        ShowArrow();
    }
    
    /// <summary>
    /// Back goes to the character select screen if it is active, otherwise to the shop. The back
    /// sound plays only when a submenu is open, but the escape handler is called either way.
    /// </summary>
    public void HandleKeyNo() {
        if (UICharacterSelect.Active != null) {
            if (UICharacterSelect.Active.m_subMenuStatus != UICharacterSelect.SubMenuStatus.NONE) {
                PlayButtonSound(BackSound);
            }
            UICharacterSelect.Active.HandleEscapeButton(true);
        } else if (UIShop.Active != null) {
            if (UIShop.Active.m_subMenuStatus != UIShop.SubMenuStatus.NONE) {
                PlayButtonSound(BackSound);
            }
            UIShop.Active.HandleEscapeButton(true);
        }
    }
    
    /// <summary>
    /// Sends the selected button's method name with its args as the single argument. It goes to the
    /// first active controller in the order character select, shop, game manager. Because no
    /// receiver is required, an unknown method name is ignored silently.
    /// </summary>
    public void HandleKeyYes() {
        if (curButton == null) {
            return;
        }
        if (UICharacterSelect.Active != null) {
            PlayButtonSound(curButton);
            UICharacterSelect.Active.SendMessage(curButton.method, curButton.args, SendMessageOptions.DontRequireReceiver);
        } else if (UIShop.Active != null) {
            PlayButtonSound(curButton);
            UIShop.Active.SendMessage(curButton.method, curButton.args, SendMessageOptions.DontRequireReceiver);
        } else if (UIGameManager.Active != null) {
            PlayButtonSound(curButton);
            UIGameManager.Active.SendMessage(curButton.method, curButton.args, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// Plays the click sound configured on the stored UIButton, or else on the UIRadioBtn. A button
    /// stored with neither, such as one found hidden at registration, stays silent.
    /// </summary>
    private void PlayButtonSound(ButtonParams curButton) {
        if (curButton == null) {
            return;
        }
        if (curButton.commonButton != null && curButton.commonButton.soundOnClick != null) {
            AudioManager.PlaySfx(curButton.commonButton.soundOnClick, curButton.commonButton.soundOnClick.clip);
        } else if (curButton.radioButton != null && curButton.radioButton.soundToPlay != null) {
            AudioManager.PlaySfx(curButton.radioButton.soundToPlay, curButton.radioButton.soundToPlay.clip);
        }
    }
    
    private void PlayButtonSound(AudioSource audioSource) {
        if (audioSource != null) {
            AudioManager.PlaySfx(audioSource, audioSource.clip);
        }
    }
    
    /// <summary>
    /// True when Unity reports at least one joystick name.
    /// </summary>
    public bool ExistJoystick() {
        if (Input.GetJoystickNames().Length == 0) {
            return false;
        }
        return true;
    }
}
