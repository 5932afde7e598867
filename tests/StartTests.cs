using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void MenuStartsOnHomeWithLabelsFilled()
	{
		Setting.isInit = false;
		MessageBox.messageType = MessageBoxType.None;
		Load(0);
		WaitFor(() => !Find("Header/InfoWaiting").activeSelf);
		Assert.Equal(MenuPages.Home, Menu.currentPage);
		Assert.True(Find("Home").activeSelf);
		Assert.Equal("10,000", Text("Header/CoinLabel"));
		Assert.Equal("0", Text("Header/TicketLabel"));
		Assert.Equal("Local Player", Text("Header/PlayerName"));
		Assert.Equal("1", Text("Header/Rank/No"));
		Assert.Equal("5", Text("Home/Missions/New/Label"));
	}
}
