using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MessageBoxTests : SceneTest
{
	const string P = "MessageBox/Popup/";

	/// <summary>
	/// messageType is static, so it is reset before Load(0) to start each test from no message
	/// whatever an earlier test left.
	/// </summary>
	static void Open() { MessageBox.messageType = MessageBoxType.None; Load(0); }
	static bool On(string p) => Find(P + p).activeSelf;
	/// <summary>
	/// lastPlayed is the last clip asked for, which may be a clip that has already ended.
	/// </summary>
	static string Anim => Find("MessageBox").animation.lastPlayed;
	/// <summary>
	/// Index 2 is the third AudioSource, and its played list keeps every clip name since the scene
	/// loaded, so a test compares only the entries added after a count it saved.
	/// </summary>
	static List<string> Played => Get<SoundManager>("SoundManager").GetComponents<AudioSource>()[2].played;

	/// <summary>
	/// Both buttons shown sit at x -130 (OK) and 130 (Cancel), a single button sits at 0, and Wait
	/// shows no button but the Waiting object. The argument "yes" is expected on screen as "Yes".
	/// </summary>
	[Theory]
	[InlineData(MessageBoxType.OkCancel, "OK", "Cancel", false)]
	[InlineData(MessageBoxType.YesNo, "Yes", "No", false)]
	[InlineData(MessageBoxType.OnlyOk, "OK", null, false)]
	[InlineData(MessageBoxType.OnlyCancel, null, "Cancel", false)]
	[InlineData(MessageBoxType.Wait, null, null, true)]
	public void EachTypeShowsItsButtons(MessageBoxType type, string ok, string cancel, bool waiting)
	{
		Open();
		MessageBox.Show("yes", type);
		Assert.Equal(("Yes", "popup_open"), (Text(P + "Text"), Anim));
		Assert.Equal((ok != null, cancel != null, waiting), (On("ButtonOk"), On("ButtonCancel"), On("Waiting")));
		if (ok != null) Assert.Equal((ok, cancel == null ? 0 : -130f), (Text(P + "ButtonOk/Text"), Find(P + "ButtonOk").transform.localPosition.x));
		if (cancel != null) Assert.Equal((cancel, ok == null ? 0 : 130f), (Text(P + "ButtonCancel/Text"), Find(P + "ButtonCancel").transform.localPosition.x));
	}

	/// <summary>
	/// Info shows no icon, and Stars plays no sound, so SingleOrDefault of the new entries is null
	/// for it. Every other row expects exactly one new clip name, and SingleOrDefault throws if two
	/// are played.
	/// </summary>
	[Theory]
	[InlineData(AlertType.Info, null, "Sounds/click")]
	[InlineData(AlertType.Question, "mesaj_icon_soru", "Sounds/alert")]
	[InlineData(AlertType.Warning, "mesaj_icon_dikkat", "Sounds/warning")]
	[InlineData(AlertType.Stars, "mesaj_icon_yildizlar", null)]
	[InlineData(AlertType.Coin, "mesaj_icon_altin", "Sounds/alert")]
	[InlineData(AlertType.Cristal, "mesaj_icon_kristal", "Sounds/alert")]
	public void AlertSetsIconAndSound(AlertType alert, string icon, string sound)
	{
		Open();
		int n = Played.Count;
		MessageBox.Show("x", MessageBoxType.OnlyOk, alert);
		Assert.Equal(icon != null, On("Icon"));
		if (icon != null) Assert.Equal(icon, Get<UISprite>(P + "Icon").spriteName);
		Assert.Equal(sound, Played.Skip(n).SingleOrDefault());
	}

	[Fact]
	public void QueueShowsInOrderAfterEachDismissal()
	{
		Open();
		MessageBox.Show("a", MessageBoxType.OkCancel);
		MessageBox.Show("b");
		MessageBox.Show("c", MessageBoxType.Wait);
		MessageBox.Show("d", MessageBoxType.OnlyCancel);
		// Each round dismisses the message shown and runs half a second so the next one in show
		// order appears. Only c, the Wait message, shows Waiting, and after d the box is closed
		// with popup_close as the last clip.
		foreach (string s in new[] { "a", "b", "c", "d" }) {
			Assert.Equal((s, s == "c"), (Text(P + "Text"), On("Waiting")));
			MessageBox.Dismiss();
			Run(0.5f);
		}
		Assert.Equal((MessageBoxType.None, "popup_close"), (MessageBox.messageType, Anim));
	}

	[Fact]
	public void DismissAllClosesAndDropsTheQueue()
	{
		Open();
		MessageBox.Show("a", MessageBoxType.OkCancel);
		MessageBox.Show("b");
		// DismissAll closes a and drops b, so b is never shown.
		MessageBox.DismissAll();
		Assert.Equal((MessageBoxType.None, "popup_close"), (MessageBox.messageType, Anim));
		// A message shown after DismissAll still goes through normally: after Dismiss and Run the
		// type is None while the label keeps c's text.
		MessageBox.Show("c");
		MessageBox.Dismiss();
		Run(1);
		Assert.Equal((MessageBoxType.None, "c"), (MessageBox.messageType, Text(P + "Text")));
	}

	[Fact]
	public void ASecondDismissOrDismissAllBeforeTheNextShowsItOnceOrNot()
	{
		Open();
		MessageBox.Show("a", MessageBoxType.OkCancel);
		MessageBox.Show("b");
		// Two Dismiss calls before b appears move the queue on by one step only, so b is shown and
		// not skipped. Show without a type gives OnlyOk.
		MessageBox.Dismiss();
		MessageBox.Dismiss();
		Run(0.5f);
		Assert.Equal((MessageBoxType.OnlyOk, "b"), (MessageBox.messageType, Text(P + "Text")));
		MessageBox.Show("c");
		// Dismiss followed by DismissAll before c appears shows nothing more, and the label still
		// holds b.
		MessageBox.Dismiss();
		MessageBox.DismissAll();
		Run(0.5f);
		Assert.Equal((MessageBoxType.None, "b"), (MessageBox.messageType, Text(P + "Text")));
	}

	[Fact]
	public void HandlerCanOpenAFollowUpConfirmation()
	{
		Open();
		int ok = 0;
		MessageBox.Show("a", MessageBoxType.OkCancel);
		// The OK handler shows b and adds a second handler from inside itself. b is expected to
		// open at once, and the second tap runs only the added handler, so ok ends at 1.
		MessageBox.messageOk += () => { MessageBox.Show("b", MessageBoxType.YesNo); MessageBox.messageOk += () => ok++; };
		Tap("MessageBox", "BtnOk");
		Assert.Equal((MessageBoxType.YesNo, "b", "popup_open"), (MessageBox.messageType, Text(P + "Text"), Anim));
		Tap("MessageBox", "BtnOk");
		Assert.Equal((1, MessageBoxType.None), (ok, MessageBox.messageType));
	}

	[Theory]
	[InlineData("BtnOk", 1, 0)]
	[InlineData("BtnCancel", 0, 1)]
	public void ButtonRunsItsHandlerThenHandlersClear(string button, int oks, int cancels)
	{
		Open();
		int ok = 0, cancel = 0;
		MessageBox.Show("a", MessageBoxType.OkCancel);
		MessageBox.messageOk += () => ok++;
		MessageBox.messageCancel += () => cancel++;
		// Only the tapped button's handler runs, then the handlers are cleared, so a tap on the
		// next message leaves both counts unchanged.
		Tap("MessageBox", button);
		Assert.Equal((oks, cancels, MessageBoxType.None), (ok, cancel, MessageBox.messageType));
		MessageBox.Show("b", MessageBoxType.OkCancel);
		Tap("MessageBox", button);
		Assert.Equal((oks, cancels), (ok, cancel));
	}

	[Fact]
	public void InstantHideHidesUntilTheNextMessage()
	{
		Open();
		MessageBox.Show("a", MessageBoxType.OkCancel);
		// InstantHide sets the text alpha to 0 but keeps the message open. The next message shown
		// after Dismiss brings the alpha back to 1.
		Tap("MessageBox", "InstantHide");
		Assert.Equal((0f, MessageBoxType.OkCancel), (Get<UILabel>(P + "Text").alpha, MessageBox.messageType));
		MessageBox.Dismiss();
		MessageBox.Show("b");
		Assert.Equal(1f, Get<UILabel>(P + "Text").alpha);
	}
}
