/*
 * Draws an immediate-mode Unity test panel for a PhotonClient on the same GameObject. The panel
 * connects that client to a server and then sends create, update and get requests for five
 * server-side tables. OnGUI first picks a screen by connection state. It then draws a row of table
 * buttons that set tableState, the per-table menu that sets uiState, and finally the form that
 * uiState selects. The string fields are both form input buffers and display buffers; the public
 * ChangeShow* methods fill them from replies and set ShowInfo, which replaces a Get form's button
 * with the returned values. Update forms reset uiState to UnKown after sending, while Get forms
 * stay open to show the reply.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;


[AddComponentMenu("NetWork/PhtonClientTestUi")]
public class PhtonClientTestUi :MonoBehaviour
{
    /// <summary>
    /// Found in Start with GetComponent, so it must sit on this same GameObject. While it is null,
    /// OnGUI draws nothing at all.
    /// </summary>
    PhotonClient myPhotonClient;
    /// <summary>
    /// Set when Connect is clicked and cleared only by ChangeState. While it is set, OnGUI shows
    /// just a waiting box and hides every other control, including the connect form.
    /// </summary>
    bool isConnecttiong = false;
    /// <summary>
    /// Selects which request form OnGUI draws below the menus. UnKown draws no form, because the
    /// second switch in OnGUI has no case for it.
    /// </summary>
    StriveServer.Operations.OperationCodes uiState = StriveServer.Operations.OperationCodes.UnKown;
    /// <summary>
    /// Picks which table's menu buttons appear. In OnGUI each value other than UnKown maps to
    /// exactly one Show*TableOpUi method.
    /// </summary>
    public enum TableState
    {
        UnKown = 0,
        ConsumerInfo,			//consumerinfo				表
        Consumerbehavior,		//consumerbehavior			表
        Gameinteractive,		//gameinteractive			表
        Characterinfo,			//characterinfo				表
        Battlefield,			//battlefield				表
    }
	/// <summary>
	/// Stays UnKown until a table button is clicked, so right after connecting only the table row
	/// and the disconnect button are visible.
	/// </summary>
	TableState tableState = TableState.UnKown;
	/// <summary>
	/// Set to true only by the ChangeShow* methods; Get forms then show the returned values instead
	/// of their Get button. Every menu button sets it back to false.
	/// </summary>
	bool ShowInfo =false;
    /// <summary>
    /// Edited in a field capped at 15 characters, which is enough for a dotted IPv4 address.
    /// </summary>
    string ServerAddress = "192.168.1.100";
	/// <summary>
	/// Shown in the bottom-left text area. ChangeMessage sets it for rejected input, and
	/// ChangeState sets it for connection details.
	/// </summary>
	string ConnectMessage = string.Empty;
	
	/// <summary>
	/// Key sent with every request from every form. Most forms refuse to send while it is empty.
	/// </summary>
	string gameCenter="TestUser@apple.example";
	/// <summary>
	/// Edited and sent only by the create form.
	/// </summary>
	string ailles="TestUser@apple.example";
	string faceBook="TestUser@facebook.example";
	string twitter="TestUser@twitter.example";
	
	/// <summary>
	/// Holds the amount typed in the update form. After a get reply it holds the value passed to
	/// ChangeShowConsumerBehavior.
	/// </summary>
	string StriveCost = "0";			//当前STRIVECOST数量
	
	/// <summary>
	/// The update form strips non-digits from these after every edit, so while edited they hold
	/// digit-only strings or empty strings.
	/// </summary>
	string AddMmoney= "0";			// 货币总数量
	string AddExp1= "1";			// XP经验值
	string AddExp2= "2";			// XP经验值
	string AddExp3= "3";			// XP经验值
	string AddExp4= "4";			// XP经验值
	/// <summary>
	/// Sent only by the gameinteractive update form, which refuses to send while it is empty.
	/// </summary>
	string AddUserName = "User";	
	string LeavlWordType = "0";		// 当前等级

	/// <summary>
	/// Filled only from replies through ChangeShowGameinteractive; no request ever sends them.
	/// </summary>
	string AddMmoneyDetail = string.Empty;			// 货币总数量
	string AddExp1Detail = string.Empty;			// XP经验值
	string AddExp2Detail = string.Empty;			// XP经验值
	string AddExp3Detail = string.Empty;			// XP经验值
	string AddExp4Detail = string.Empty;			// XP经验值
	
	/// <summary>
	/// Its fields allow one character, and the requests accept only 0 to 3.
	/// </summary>
	string CharacterType = "0";		//0=威廉姆 1=迪米特 2=约瑟夫
	string CharacterEquip1= "Equip1";		
	string CharacterEquip2= "Equip2";		
	string CharacterEquip3= "Equip3";		
	string CharacterEquip4= "Equip4";		
	string CharacterEquip5= "Equip5";		
	string CharacterLevel= "0";
	
	/// <summary>
	/// One digit at most when edited in the update form. A reply passed to
	/// ChangeShowBattlefieldInfo can set it to any string.
	/// </summary>
	string BattleAiType= "0";	
	
    void Start()
    {
        // Both assignments below repeat the field initializers, so the panel always starts with no
        // menu and no form.
        myPhotonClient = (PhotonClient)GetComponent<PhotonClient>();
		uiState = StriveServer.Operations.OperationCodes.UnKown;
		tableState = TableState.UnKown;
    }

    void Update()
    {
    }
	

	
	/// <summary>
	/// Unity can call this several times per frame, once per GUI event. GUI.Button returns true
	/// only for the event that completes a click, and every TextField result must be written back
	/// to its field, or the edit is lost.
	/// </summary>
	void OnGUI()
	{
		// show UI only if we have a client
		if (myPhotonClient == null) return;
		
        if(isConnecttiong)
        {
            GUI.Box(new Rect(Screen.width/2-100, 40, 200, 30), "ConectingServer...");
        }
        else
        {
			//显示当前操作信息
			GUI.TextArea(new Rect(0, Screen.height-100, 300, 100),ConnectMessage, 200);
			
			// Any state other than Disconnected counts as connected here and shows the table UI.
			if(myPhotonClient.State == PhotonClient.ClientState.Disconnected)
			{
				GUI.Label(new Rect(Screen.width/2-130, 20, 20, 20), "IP");
				ServerAddress = GUI.TextField(new Rect(Screen.width/2-100, 20, 200, 20),ServerAddress, 15);
				
				if(GUI.Button(new Rect(Screen.width/2-100, 40, 200, 30), "ConnectToServer"))
				{
					myPhotonClient.Connect(ServerAddress);
					// The waiting box stays up until something calls ChangeState.
					isConnecttiong = true;
				}
			}
			else
			{
				// Disconnecting leaves tableState and uiState unchanged, so after reconnecting the
				// last chosen menu and form reappear.
				if(GUI.Button(new Rect(Screen.width/2-100, Screen.height-50, 200, 30), "DisconnectToServer"))
				{
					myPhotonClient.DisConnect();
				}
				
				// Each table button also clears uiState, so a form from the previous table is not
				// drawn under the new menu. ShowInfo is left unchanged until a menu button is
				// pressed.
				if(GUI.Button(new Rect(100, 10, 200, 30), "ConsumerInfo"))
				{
					tableState = TableState.ConsumerInfo;
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				if(GUI.Button(new Rect(300, 10, 200, 30), "consumerbehavior"))
				{
					tableState = TableState.Consumerbehavior;
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				if(GUI.Button(new Rect(500, 10, 200, 30), "gameinteractive"))
				{
					tableState = TableState.Gameinteractive;
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				if(GUI.Button(new Rect(700, 10, 200, 30), "characterinfo"))
				{
					tableState = TableState.Characterinfo;
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				if(GUI.Button(new Rect(900, 10, 200, 30), "battlefield"))
				{
					tableState = TableState.Battlefield;
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				// Menus sit between y 40 and y 130 and forms start at y 130, so both are drawn in
				// the same pass without overlapping.
				switch(tableState)
				{
				case TableState.ConsumerInfo:
					ShowConsumerTableOpUi();
					break;
				case TableState.Consumerbehavior:
					ShowConsumerBehaviorTableOpUi();
					break;
				case TableState.Gameinteractive:
					ShowGameinteractiveTableOpUi();
					break;
				case TableState.Characterinfo:
					ShowCharacterTableOpUi();
					break;
				case TableState.Battlefield:
					ShowBattlefieldTableOpUi();
					break;
				}
				
				// Runs after the menu switch. A menu click in this same event has already changed
				// uiState, so the chosen form appears in that event.
				switch(uiState)
				{
				case StriveServer.Operations.OperationCodes.CreateConsumer:
					CreateConsumerUI();
					break;
				case StriveServer.Operations.OperationCodes.UpdateConsumer:
					UpdateConsumerUI();
					break;
				case StriveServer.Operations.OperationCodes.GetConsumer:
					GetConsumerUI();
					break;
				//  consumerbehavior	表
				case StriveServer.Operations.OperationCodes.UpdateConsumerbehavior:		//增加一个操作过程	-----   增加Strive_COST数量
					UpdateConsumerbehaviorUI();
					break;
				case StriveServer.Operations.OperationCodes.GetConsumerbehavior:
					GetConsumerbehaviorUI();
					break;
				//  gameinteractive		表
				case StriveServer.Operations.OperationCodes.UpdateGameinteractive:		//更新XP、MONEY  -----  一次性更新4个XP记录
					UpdateGameinteractiveUI();
					break;
				case StriveServer.Operations.OperationCodes.GetGameinteractive:			//一次性读取4个XP记录
					GetGameinteractiveUI();
					break;
				//  characterinfo		表
				case StriveServer.Operations.OperationCodes.UpdateCharacterinfo:
					UpdateCharacterInfoUI();
					break;
				case StriveServer.Operations.OperationCodes.GetCharacterinfo:
					GetCharacterInfoUI();
					break;
				//battlefield		表
				case StriveServer.Operations.OperationCodes.UpdateBattlefield:
					UpdateBattlefieldUI();
					break;
				case StriveServer.Operations.OperationCodes.GetBattlefield:
					GetBattlefieldUI();
					break;
				}
			}
		}
	}
	//创建、更新和获取一个用户
	void ShowConsumerTableOpUi()
	{
		// Only this menu has a Create button, at y 40. The other menus start at y 70 and leave
		// that slot empty.
		if(GUI.Button(new Rect(Screen.width/2-100, 40, 200, 30), "Create ConsumerInfo"))
		{
			// Clearing ShowInfo with each menu choice makes a Get form start at its Get button
			// instead of showing an earlier reply.
			uiState = StriveServer.Operations.OperationCodes.CreateConsumer;
			ShowInfo = false;
		}
		if(GUI.Button(new Rect(Screen.width/2-100, 70, 200, 30), "Update ConsumerInfo"))
		{
			uiState = StriveServer.Operations.OperationCodes.UpdateConsumer;
			ShowInfo = false;
		}
		
		if(GUI.Button(new Rect(Screen.width/2-100, 100, 200, 30), "Get ConsumerInfo"))
		{
			uiState = StriveServer.Operations.OperationCodes.GetConsumer;
			ShowInfo = false;
		}
	}
	
	//	consumerbehavior	表	-----	增加一个操作：增加Strive_COST
	void ShowConsumerBehaviorTableOpUi()
	{
		// Like the other single-table menus, this one offers only an update and a get.
		if(GUI.Button(new Rect(Screen.width/2-100, 70, 200, 30), "Update ConsumerInfoBehavior"))
		{
			uiState = StriveServer.Operations.OperationCodes.UpdateConsumerbehavior;
			ShowInfo = false;
		}
		if(GUI.Button(new Rect(Screen.width/2-100, 100, 200, 30), "Get ConsumerInfoBehavior"))
		{
			uiState = StriveServer.Operations.OperationCodes.GetConsumerbehavior;
			ShowInfo = false;
		}
	}
	
	//	gameinteractive		表
	void ShowGameinteractiveTableOpUi()
	{
		if(GUI.Button(new Rect(Screen.width/2-100, 70, 200, 30), "Update Gameinteractive"))
		{
			uiState = StriveServer.Operations.OperationCodes.UpdateGameinteractive;
			ShowInfo = false;
		}
		if(GUI.Button(new Rect(Screen.width/2-100, 100, 200, 30), "Get Gameinteractive"))
		{
			uiState = StriveServer.Operations.OperationCodes.GetGameinteractive;
			ShowInfo = false;
		}
	}

	//	characterinfo		表
	void ShowCharacterTableOpUi()
	{
		if(GUI.Button(new Rect(Screen.width/2-100, 70, 200, 30), "Update CharacterInfo"))
		{
			uiState = StriveServer.Operations.OperationCodes.UpdateCharacterinfo;
			ShowInfo = false;
		}
		if(GUI.Button(new Rect(Screen.width/2-100, 100, 200, 30), "Get CharacterInfo"))
		{
			uiState = StriveServer.Operations.OperationCodes.GetCharacterinfo;
			ShowInfo = false;
		}
	}
	//	battlefield		表
	void ShowBattlefieldTableOpUi()
	{
		if(GUI.Button(new Rect(Screen.width/2-100, 70, 200, 30), "Update Battlefield"))
		{
			uiState = StriveServer.Operations.OperationCodes.UpdateBattlefield;
			ShowInfo = false;
		}
		if(GUI.Button(new Rect(Screen.width/2-100, 100, 200, 30), "Get Battlefield"))
		{
			uiState = StriveServer.Operations.OperationCodes.GetBattlefield;
			ShowInfo = false;
		}
	}
	
	//	创建一个Consumer
	void CreateConsumerUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "FaceBook");
		faceBook = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), faceBook, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 210, 100, 20), "Twitter");
		twitter = GUI.TextField(new Rect(Screen.width/2-100, 230, 200, 20), twitter, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 250, 100, 20), "Ailles");
		ailles = GUI.TextField(new Rect(Screen.width/2-100, 270, 200, 20), ailles, 200);
		
		if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Send Request"))
		{
			// The argument order puts ailles second, ahead of faceBook and twitter, even though
			// the Ailles field is drawn last.
			myPhotonClient.OpCreateConsumer(gameCenter, ailles, faceBook, twitter);
			uiState = StriveServer.Operations.OperationCodes.UnKown;
		}
	}
	//	更新一个Consumer
	void UpdateConsumerUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "FaceBook");
		faceBook = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), faceBook, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 210, 100, 20), "Twitter");
		twitter = GUI.TextField(new Rect(Screen.width/2-100, 230, 200, 20), twitter, 200);
		
		if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Send Request"))
		{
			myPhotonClient.OpUpdateConsumer(gameCenter, faceBook, twitter);
			uiState = StriveServer.Operations.OperationCodes.UnKown;
		}
	}
	
	//	获取一个Consumer
	void GetConsumerUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		if(ShowInfo)
		{
			GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "FaceBook");
			faceBook = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), faceBook, 100);
			
			GUI.Label(new Rect(Screen.width/2-50, 210, 100, 20), "Twitter");
			twitter = GUI.TextField(new Rect(Screen.width/2-100, 230, 200, 20), twitter, 100);
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Get Info"))
			{
				myPhotonClient.OpGetConsumer(gameCenter);
			}
		}
	}
	
	/// <summary>
	/// Clears the waiting flag for whatever state is passed in; the state argument itself is never
	/// read. At the next OnGUI, myPhotonClient.State decides whether the connect form or the menus
	/// appear. An empty detail keeps the previous message and skips logging.
	/// </summary>
	public void ChangeState(PhotonClient.ClientState state, string detail)
	{
		isConnecttiong = false;
		if(detail != string.Empty)
		{
			ConnectMessage = detail;
			Debug.Log(detail);
		}
	}
	
	/// <summary>
	/// The forms call this to report rejected input. It only replaces the text-area content and
	/// leaves uiState open, so the user can correct the form and send again.
	/// </summary>
	public void ChangeMessage(string message)
	{
		ConnectMessage = message;
	}
	
	/// <summary>
	/// Setting ShowInfo is what hides the consumer Get form's button. The flag is shared, so it
	/// flips whichever form is currently open.
	/// </summary>
	public void ChangeShowConsumerInfo(string showFaceBook,string showTwiteer)
	{
		ShowInfo = true;
		faceBook = showFaceBook;
		twitter = showTwiteer;
	}
	
	/// <summary>
	/// The value lands in the buffer the behavior update form also edits, so that form starts from
	/// the returned amount.
	/// </summary>
	public void ChangeShowConsumerBehavior(string costNum)
	{
		ShowInfo = true;
		StriveCost = costNum;
	}
	
	/// <summary>
	/// Setting ShowInfo here is what makes the battlefield Get form show the returned value in
	/// place of its button.
	/// </summary>
	public void ChangeShowBattlefieldInfo(string aiType)
	{
		ShowInfo = true;
		BattleAiType = aiType;
	}
	
	/// <summary>
	/// Also overwrites the update form's input buffers, so after a get reply the gameinteractive
	/// update form starts from the returned values.
	/// </summary>
	public void ChangeShowGameinteractive(string money,string moneyDetail,
		string exp1,string exp1Detail,
		string exp2,string exp2Detail,
		string exp3,string exp3Detail,
		string exp4,string exp4Detail,string leavelWordType)
	{
		ShowInfo = true;
		AddMmoney = money;
		AddMmoneyDetail = moneyDetail;
		AddExp1 = exp1;
		AddExp1Detail = exp1Detail;
		AddExp2 = exp2;
		AddExp2Detail = exp2Detail;
		AddExp3 = exp3;
		AddExp3Detail = exp3Detail;
		AddExp4 = exp4;
		AddExp4Detail = exp4Detail;
		LeavlWordType = leavelWordType;
	}
	
	/// <summary>
	/// CharacterType is not part of the reply, so it keeps whatever the user typed in the Get form.
	/// </summary>
	public void ChangeShowCharacterInfo(string equip1, string equip2, string equip3, string equip4, string equip5,string level)
	{
		ShowInfo = true;
		CharacterEquip1 = equip1;
		CharacterEquip2 = equip2;
		CharacterEquip3 = equip3;
		CharacterEquip4 = equip4;
		CharacterEquip5 = equip5;
		CharacterLevel = level;
	}
//---------------►■◄--consumerbehavior--►■◄-----------------------------------------	
	//	更新一个Consumerbehavior
	void UpdateConsumerbehaviorUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "AddStriveCOST");
		StriveCost = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), StriveCost, 200);
		// The filter runs after every edit: typing "12a" leaves "12". A minus sign cannot survive,
		// so negative amounts never reach the checks below.
		StriveCost = Regex.Replace(StriveCost, "[^0-9]", string.Empty);
		
		if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Send Request"))
		{
			if (StriveCost == string.Empty)
			{
				ChangeMessage("You Need To Spend The right Num");
			}
			else if(gameCenter == string.Empty)
			{
				ChangeMessage("You Need To Spend The right gameCenter");
			}
			else
			{
				int AddcostNum;
				// The field allows 200 digits, so any value above int.MaxValue (2147483647), such
				// as "3000000000", makes TryParse fail and shows the same message.
				if(!int.TryParse(StriveCost, out AddcostNum))
				{
					ChangeMessage("You Need To Spend The right Num");
				}
				else if(AddcostNum > 0)
				{
					myPhotonClient.OpUpdateConsumerbehavior(gameCenter, AddcostNum);
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
				else
				{
					ChangeMessage("You Need To Spend The AddcostNum > 0");
				}
			}
		}
	}
	
	//	获取一个consumerbehavior
	void GetConsumerbehaviorUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		if(ShowInfo)
		{
			GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "Strive_COST");
			StriveCost = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), StriveCost, 100);
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Get Info"))
			{
				if(gameCenter == string.Empty)
				{
					ChangeMessage("You Need To Spend The right gameCenter");
				}
				else
				{
					myPhotonClient.OpGetConsumerbehavior(gameCenter);
				}
			}
		}
	}
//---------------►■◄--gameinteractive--►■◄-----------------------------------------

	void UpdateGameinteractiveUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2-200, 170, 100, 20), "User");
		AddUserName = GUI.TextField(new Rect(Screen.width/2-200, 190, 200, 20), AddUserName, 200);
		
		GUI.Label(new Rect(Screen.width/2, 170, 100, 20), "AddMoney");
		AddMmoney = GUI.TextField(new Rect(Screen.width/2, 190, 200, 20), AddMmoney, 200);
		AddMmoney = Regex.Replace(AddMmoney, "[^0-9]", string.Empty);

		GUI.Label(new Rect(Screen.width/2-200, 210, 100, 20), "AddExp1");
		AddExp1 = GUI.TextField(new Rect(Screen.width/2-200, 230, 200, 20), AddExp1, 200);
		AddExp1 = Regex.Replace(AddExp1, "[^0-9]", string.Empty);
		
		GUI.Label(new Rect(Screen.width/2, 210, 100, 20), "AddExp2");
		AddExp2 = GUI.TextField(new Rect(Screen.width/2, 230, 200, 20), AddExp2, 200);
		AddExp2 = Regex.Replace(AddExp2, "[^0-9]", string.Empty);
		
		GUI.Label(new Rect(Screen.width/2-200, 250, 100, 20), "AddExp3");
		AddExp3 = GUI.TextField(new Rect(Screen.width/2-200, 270, 200, 20), AddExp3, 200);
		AddExp3 = Regex.Replace(AddExp3, "[^0-9]", string.Empty);
		
		GUI.Label(new Rect(Screen.width/2, 250, 100, 20), "AddExp4");
		AddExp4 = GUI.TextField(new Rect(Screen.width/2, 270, 200, 20), AddExp4, 200);
		AddExp4 = Regex.Replace(AddExp4, "[^0-9]", string.Empty);
		
		GUI.Label(new Rect(Screen.width/2-50, 290, 100, 20), "LeavlWordType");
		// A max length of 1 plus the digit filter leaves a digit from 0 to 9 or an empty string.
		LeavlWordType = GUI.TextField(new Rect(Screen.width/2-100, 310, 200, 20), LeavlWordType, 1);
		LeavlWordType = Regex.Replace(LeavlWordType, "[^0-9]", string.Empty);

		if(GUI.Button(new Rect(Screen.width/2-100, 450, 200, 30), "Send Request"))
		{
			// The empty check runs first. For example, "abc" typed into AddExp1 is filtered to
			// empty and gives "some thing is null" before any parsing.
			if(AddUserName==string.Empty||AddMmoney==string.Empty
			   ||AddExp1 == string.Empty||AddExp2 == string.Empty||AddExp3 == string.Empty
				||AddExp4 == string.Empty||LeavlWordType==string.Empty)
			{
				ChangeMessage("some thing is null");
			}
			else if(gameCenter == string.Empty)
			{
				ChangeMessage("You Need To Spend The right gameCenter");
			}
			else
			{
				int addMmoney, addExp1, addExp2, addExp3, addExp4;
				// Each amount may be up to 200 digits long. If any amount exceeds int.MaxValue,
				// TryParse fails and the early return keeps the form open. Zero amounts are
				// accepted.
				if(!int.TryParse(AddMmoney, out addMmoney) || !int.TryParse(AddExp1, out addExp1)
					|| !int.TryParse(AddExp2, out addExp2) || !int.TryParse(AddExp3, out addExp3)
					|| !int.TryParse(AddExp4, out addExp4))
				{
					ChangeMessage("some thing is too large");
					return;
				}
				// This parse cannot fail, because the filter and the empty check leave exactly one
				// digit.
				int leavelWordType = int.Parse(LeavlWordType);
				myPhotonClient.OpUpdateGameinteractive(gameCenter, AddUserName, addMmoney, addExp1, addExp2, addExp3, addExp4, leavelWordType);
				uiState = StriveServer.Operations.OperationCodes.UnKown;
			}
		}
	}
	
	/// <summary>
	/// After a reply, each amount is shown beside its Detail string. The amounts are still
	/// digit-filtered on every pass, so a non-numeric reply value is shown stripped. The Get button
	/// sends gameCenter without any check.
	/// </summary>
	void GetGameinteractiveUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		if(ShowInfo)
		{

			GUI.Label(new Rect(Screen.width/2-200, 170, 100, 20), "AddMmoneyDetail");
			AddMmoneyDetail = GUI.TextField(new Rect(Screen.width/2-200, 190, 200, 20), AddMmoneyDetail, 300);
			
			GUI.Label(new Rect(Screen.width/2, 170, 100, 20), "AddMoney");
			AddMmoney = GUI.TextField(new Rect(Screen.width/2, 190, 200, 20), AddMmoney, 200);
			AddMmoney = Regex.Replace(AddMmoney, "[^0-9]", string.Empty);
			
			GUI.Label(new Rect(Screen.width/2-200, 210, 100, 20), "AddExp1Detail");
			AddExp1Detail = GUI.TextField(new Rect(Screen.width/2-200, 230, 200, 20), AddExp1Detail, 300);
			
			GUI.Label(new Rect(Screen.width/2, 210, 100, 20), "AddExp1");
			AddExp1 = GUI.TextField(new Rect(Screen.width/2, 230, 200, 20), AddExp1, 200);
			AddExp1 = Regex.Replace(AddExp1, "[^0-9]", string.Empty);
			
			GUI.Label(new Rect(Screen.width/2-200, 250, 100, 20), "AddExp2Detail");
			AddExp2Detail = GUI.TextField(new Rect(Screen.width/2-200, 270, 200, 20), AddExp2Detail, 300);
			
			GUI.Label(new Rect(Screen.width/2, 250, 100, 20), "AddExp2");
			AddExp2 = GUI.TextField(new Rect(Screen.width/2, 270, 200, 20), AddExp2, 200);
			AddExp2 = Regex.Replace(AddExp2, "[^0-9]", string.Empty);
			
			GUI.Label(new Rect(Screen.width/2-200, 290, 100, 20), "AddExp3Detail");
			AddExp3Detail = GUI.TextField(new Rect(Screen.width/2-200, 310, 200, 20), AddExp3Detail, 300);
			
			GUI.Label(new Rect(Screen.width/2, 290, 100, 20), "AddExp3");
			AddExp3 = GUI.TextField(new Rect(Screen.width/2, 310, 200, 20), AddExp3, 200);
			AddExp3 = Regex.Replace(AddExp3, "[^0-9]", string.Empty);
			
			GUI.Label(new Rect(Screen.width/2-200, 330, 100, 20), "AddExp4Detail");
			AddExp4Detail = GUI.TextField(new Rect(Screen.width/2-200, 350, 200, 20), AddExp4Detail, 300);
			
			GUI.Label(new Rect(Screen.width/2, 330, 100, 20), "AddExp4");
			AddExp4 = GUI.TextField(new Rect(Screen.width/2, 350, 200, 20), AddExp4, 200);
			AddExp4 = Regex.Replace(AddExp4, "[^0-9]", string.Empty);

			GUI.Label(new Rect(Screen.width/2-50, 370, 100, 20), "LeavlWordType");
			LeavlWordType = GUI.TextField(new Rect(Screen.width/2-100, 390, 200, 20), LeavlWordType, 1);
			LeavlWordType = Regex.Replace(LeavlWordType, "[^0-9]", string.Empty);
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width/2-100, 450, 200, 30), "Get Info"))
			{
				myPhotonClient.OpGetGameinteractive(gameCenter);
			}
		}
	}
//---------------►■◄--characterinfo--►■◄-----------------------------------------

	void UpdateCharacterInfoUI()
	{
		GUI.Label(new Rect(Screen.width/2-200, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-200, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2, 130, 100, 20), "CharacterType");
		CharacterType = GUI.TextField(new Rect(Screen.width/2, 150, 200, 20), CharacterType, 1);
		CharacterType = Regex.Replace(CharacterType, "[^0-9]", string.Empty);
		
		GUI.Label(new Rect(Screen.width/2-200, 170, 100, 20), "CharacterEquip1");
		CharacterEquip1 = GUI.TextField(new Rect(Screen.width/2-200, 190, 200, 20), CharacterEquip1, 100);
		
		GUI.Label(new Rect(Screen.width/2, 170, 100, 20), "CharacterEquip2");
		CharacterEquip2 = GUI.TextField(new Rect(Screen.width/2, 190, 200, 20), CharacterEquip2, 100);
		
		GUI.Label(new Rect(Screen.width/2-200, 210, 100, 20), "CharacterEquip3");
		CharacterEquip3 = GUI.TextField(new Rect(Screen.width/2-200, 230, 200, 20), CharacterEquip3, 100);
		
		GUI.Label(new Rect(Screen.width/2, 210, 100, 20), "CharacterEquip4");
		CharacterEquip4 = GUI.TextField(new Rect(Screen.width/2, 230, 200, 20), CharacterEquip4, 100);
		
		GUI.Label(new Rect(Screen.width/2-200, 250, 100, 20), "CharacterEquip5");
		CharacterEquip5 = GUI.TextField(new Rect(Screen.width/2-200, 270, 200, 20), CharacterEquip5, 100);
		
		GUI.Label(new Rect(Screen.width/2, 250, 100, 20), "CharacterLevel");
		// Two characters plus the digit filter leave a value from 0 to 99, or an empty string.
		CharacterLevel = GUI.TextField(new Rect(Screen.width/2, 270, 200, 20), CharacterLevel, 2);
		CharacterLevel = Regex.Replace(CharacterLevel, "[^0-9]", string.Empty);
		
		if(GUI.Button(new Rect(Screen.width/2-100, 450, 200, 30), "Send Request"))
		{
			// Every field must be non-empty, including gameCenter, before any parsing happens.
			if(gameCenter==string.Empty || CharacterType==string.Empty ||CharacterEquip1 == string.Empty ||CharacterEquip3 == string.Empty 
				||CharacterEquip2 == string.Empty ||CharacterEquip4 == string.Empty ||CharacterEquip5 == string.Empty||CharacterLevel == string.Empty)
			{
				ChangeMessage("some thing is null");
			}
			else if(gameCenter == string.Empty)
			{
				ChangeMessage("You Need To Spend The right gameCenter");
			}
			else
			{
				// Both parses succeed here, because the filters leave only digits and the empty
				// check has passed.
				int characterType = int.Parse(CharacterType);
				int characterLevel =int.Parse(CharacterLevel);
				// The field holds a single digit, so only 4 to 9 are rejected here; 0 to 3 pass.
				if(characterType<0 || characterType>3)
				{
					ChangeMessage("We don't have this character type");
				}
				else if(characterLevel<0||characterLevel>40)
				{
					ChangeMessage("CharacterLevel must > 0 && < 40");
				}
				else
				{
					myPhotonClient.OpUpdateCharacterinfo(gameCenter, characterType, CharacterEquip1, CharacterEquip2, CharacterEquip3, CharacterEquip4, CharacterEquip5, characterLevel);
					uiState = StriveServer.Operations.OperationCodes.UnKown;
				}
			}
		}
	}
	
	/// <summary>
	/// CharacterType stays editable above the results, because the request is keyed by gameCenter
	/// together with the character type.
	/// </summary>
	void GetCharacterInfoUI()
	{
		GUI.Label(new Rect(Screen.width/2-200, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-200, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2, 130, 100, 20), "CharacterType");
		CharacterType = GUI.TextField(new Rect(Screen.width/2, 150, 200, 20), CharacterType, 1);
		CharacterType = Regex.Replace(CharacterType, "[^0-9]", string.Empty);
		
		if(ShowInfo)
		{
			GUI.Label(new Rect(Screen.width/2-200, 170, 100, 20), "CharacterEquip1");
			CharacterEquip1 = GUI.TextField(new Rect(Screen.width/2-200, 190, 200, 20), CharacterEquip1, 100);
			
			GUI.Label(new Rect(Screen.width/2, 170, 100, 20), "CharacterEquip2");
			CharacterEquip2 = GUI.TextField(new Rect(Screen.width/2, 190, 200, 20), CharacterEquip2, 100);
			
			GUI.Label(new Rect(Screen.width/2-200, 210, 100, 20), "CharacterEquip3");
			CharacterEquip3 = GUI.TextField(new Rect(Screen.width/2-200, 230, 200, 20), CharacterEquip3, 100);
			
			GUI.Label(new Rect(Screen.width/2, 210, 100, 20), "CharacterEquip4");
			CharacterEquip4 = GUI.TextField(new Rect(Screen.width/2, 230, 200, 20), CharacterEquip4, 100);
			
			GUI.Label(new Rect(Screen.width/2-200, 250, 100, 20), "CharacterEquip5");
			CharacterEquip5 = GUI.TextField(new Rect(Screen.width/2-200, 270, 200, 20), CharacterEquip5, 100);
			
			GUI.Label(new Rect(Screen.width/2, 250, 100, 20), "CharacterLevel");
			CharacterLevel = GUI.TextField(new Rect(Screen.width/2, 270, 200, 20), CharacterLevel, 2);
			CharacterLevel = Regex.Replace(CharacterLevel, "[^0-9]", string.Empty);
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width/2-100, 450, 200, 30), "Get Info"))
			{
				// Only the type is checked here. An empty type returns before int.Parse, and the
				// same 4-to-9 rejection follows.
				if(CharacterType == string.Empty)
				{
					ChangeMessage("some thing is null");
					return;
				}
				int characterType = int.Parse(CharacterType);
				if(characterType<0 || characterType>3)
				{
					ChangeMessage("We don't have this character type");
				}
				else
				{
					myPhotonClient.OpGetCharacterinfo(gameCenter, characterType);
				}
			}
		}
	}
//---------------►■◄--battlefield--►■◄-----------------------------------------
	
	void UpdateBattlefieldUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "AiType");
		BattleAiType = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), BattleAiType, 1);
		BattleAiType = Regex.Replace(BattleAiType, "[^0-9]", string.Empty);
		
		if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Send Request"))
		{
			if(BattleAiType == string.Empty)
			{
				ChangeMessage("Some thing Is Null");
			}
			else if(gameCenter == string.Empty)
			{
				ChangeMessage("You Need To Spend The right gameCenter");
			}
			else
			{
				// The filter and the one-character limit leave a single digit here, so this parse
				// succeeds.
				int aiType = int.Parse(BattleAiType);
				myPhotonClient.OpUpdateBattlefield(gameCenter, aiType);
				uiState = StriveServer.Operations.OperationCodes.UnKown;
			}
		}
	}
	
	/// <summary>
	/// After a reply, the AiType field allows 100 characters and has no digit filter, so a value
	/// set through ChangeShowBattlefieldInfo appears unchanged.
	/// </summary>
	void GetBattlefieldUI()
	{
		GUI.Label(new Rect(Screen.width/2-50, 130, 100, 20), "GameCenter");
		gameCenter = GUI.TextField(new Rect(Screen.width/2-100, 150, 200, 20), gameCenter, 200);
		
		if(ShowInfo)
		{
			GUI.Label(new Rect(Screen.width/2-50, 170, 100, 20), "AiType");
			BattleAiType = GUI.TextField(new Rect(Screen.width/2-100, 190, 200, 20), BattleAiType, 100);
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width/2-100, 300, 200, 30), "Get Info"))
			{
				if(gameCenter == string.Empty)
				{
					ChangeMessage("You Need To Spend The right gameCenter");
				}
				else
				{
					myPhotonClient.OpGetBattlefield(gameCenter);
				}
			}
		}
	}
}
