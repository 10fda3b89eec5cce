using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class PhotonTests : GameTest
{
	// Clicks an OnGUI button (or focuses a field) and runs frames past PhotonClient's 100 ms service interval.
	static void Click(string label)
	{
		Host.ClickGui(label);
		Host.RunFrame();
		Thread.Sleep(120);
		Host.RunFrame();
	}

	[Fact]
	public void TestUiWritesAndReadsAConsumerThroughTheServer()
	{
		Host.Start("PhotonClient");		// the Player's debug scene (--scene PhotonClient)
		Host.RunFrame();
		Click("ConnectToServer");
		Assert.Equal(PhotonClient.ClientState.Connected, ((PhotonClient)UnityEngine.Object.FindObjectOfType(typeof(PhotonClient))).State);

		string user = Guid.NewGuid().ToString("N").Substring(0, 8);
		Click("ConsumerInfo");
		Click("Create ConsumerInfo");
		Click("TestUser@apple.example");		// focuses the GameCenter field, drawn before the alias field of the same text
		Host.TypeText(user);
		Host.RunFrame();
		Click("Send Request");
		Assert.Contains("CreateConsumeOk", Host.GuiTexts);

		Click("Get ConsumerInfo");
		Click("Get Info");
		Host.RunFrame();
		Assert.Contains("GetConsumeInfoOk", Host.GuiTexts);
		// the server's row shown: its alias in the FaceBook field, its GameCenter in the Twitter field
		Assert.Equal("TestUser@apple.example", Host.GuiTexts[Host.GuiTexts.IndexOf("FaceBook") + 1]);
		Assert.Equal("TestUser@apple.example" + user, Host.GuiTexts[Host.GuiTexts.IndexOf("Twitter") + 1]);
	}
}
