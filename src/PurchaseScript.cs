/*
 * Runs the in-app store popup through Google in-app billing. While the script is enabled, it
 * listens to GoogleIABManager's billing events. Start initialises billing, and once billing is
 * reported supported, the inventory of IAPids is queried. Buy records the requested id in
 * currentProduct and starts the purchase. A success reaches CompletePurchase, directly or after a
 * consume, and CompletePurchase grants the reward read from the id, saves Setting and refreshes
 * the menu's coin and ticket labels.
 */
using UnityEngine;

public class PurchaseScript : MonoBehaviour {

	// Ids carry their amounts: mp<N> coins, ticket<N> tickets.
	public	string[]	IAPids = { "mp5000", "mp15000", "mp40000", "mp100000", "ticket5", "ticket15", "ticket40", "starterpack", "dribbling_mode", "practice_mode" };
	public	bool		dialogState;
	public	string		currentProduct = string.Empty;
	public	PurchaseList	currentList;
	
	void OnEnable () {
	
		// The handlers are added in OnEnable and removed in OnDisable, so the static events never
		// call this script while it is disabled or destroyed.
		GoogleIABManager.billingSupportedEvent += BillingSupported;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSucceeded;
	}
	
	void OnDisable () {
	
		GoogleIABManager.billingSupportedEvent -= BillingSupported;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSucceeded;
	}
	
	void Start () {
		
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}
	
	void	BillingSupported () {
	
		GoogleIAB.queryInventory(IAPids);
	}
	
	// Coins and tickets are consumed first and granted when the consumption succeeds.
	void	PurchaseSucceeded (GooglePurchase purchase) {
	
		// Ids not starting with mp or ticket (starterpack and the two modes) are granted at once
		// and never consumed, so they stay owned.
		if (purchase.productId.StartsWith("mp") || purchase.productId.StartsWith("ticket"))
			GoogleIAB.consumeProduct(purchase.productId);
		else
			CompletePurchase(true, purchase.productId, false);
	}
	
	void	ConsumeSucceeded (GooglePurchase purchase) {
	
		CompletePurchase(true, purchase.productId, false);
	}
	
	void	PurchaseFailed (string error) {
	
		// The failure event carries only an error text, and CompletePurchase shows its warning and
		// returns before reading the id on the failure path.
		CompletePurchase(false, currentProduct, false);
	}
	
	public	void	DialogOpen () {
	
		dialogState = true;
		ShowList(PurchaseList.BuyCoin);
		animation.Play("popup_open");
	}
	
	public	void	DialogClose () {
	
		dialogState = false;
		animation.Play("popup_close");
	}
	
	public	void	ButtonFree () {
	
		ShowList(PurchaseList.FreeCoin);
		RefreshLabels();
	}
	
	public	void	ButtonBuy () {
	
		ShowList(PurchaseList.BuyCoin);
	}
	
	void	ShowList (PurchaseList list) {
	
		currentList = list;
		// Exactly one panel is active for FreeCoin or BuyCoin; a list value that is neither hides
		// both.
		transform.Find("Popup/FreeCoin").gameObject.SetActive(list == PurchaseList.FreeCoin);
		transform.Find("Popup/BuyCoin").gameObject.SetActive(list == PurchaseList.BuyCoin);
	}
	
	// A button named by its product id.
	public	void	BuyProduct (GameObject button) {
	
		// The object's name is passed on unchanged, with no check against IAPids, so it must spell
		// a store id such as "mp5000".
		Buy(button.name);
	}
	
	public	void	BuyDribblingMode () {
	
		Buy("dribbling_mode");
	}
	
	public	void	BuyPracticeMode () {
	
		Buy("practice_mode");
	}
	
	void	Buy (string id) {
	
		// currentProduct is set before the request so a later failure can name it; a second Buy
		// before the answer replaces it.
		currentProduct = id;
		GoogleIAB.purchaseProduct(id);
	}
	
	public	void	CompletePurchase (bool success, string id, bool restore) {
	
		if (!success)
		{
			MessageBox.Show("PurchaseFailed", MessageBoxType.OnlyOk, AlertType.Warning);
			return;
		}
		// The amount comes from the id's digits: "mp15000" gives Substring(2) = "15000", so
		// lastCoins rises by 15000, and "ticket40" gives Substring(6) = "40", so playerTicket
		// rises by 40. Digits that don't parse throw before anything is saved. An id matching no
		// branch changes nothing but is still saved and refreshed.
		if (id.StartsWith("mp"))
			Setting.lastCoins += int.Parse(id.Substring(2));
		else if (id.StartsWith("ticket"))
			Setting.playerTicket += int.Parse(id.Substring(6));
		else if (id == "dribbling_mode" || id == "practice_mode")
			UserPrefs.SetInt(id, 1);
		else if (id == "starterpack")
		{
			// The starter pack grants 20000 coins and 10 tickets and ends the sale offer by
			// clearing the package and its end time.
			Setting.lastCoins += 20000;
			Setting.playerTicket += 10;
			Setting.currentSalePackage = SalePackage.None;
			Setting.salePackageEndTime = 0;
		}
		// SaveData ends with PlayerPrefs.Save, so the grant is on disk before the labels change.
		Setting.SaveData();
		RefreshLabels();
	}
	
	public	void	BtnRate () {
	
		GameObject	menu = GameObject.Find("MenuScript");
		menu.SendMessage("ReturnRate");
		UserPrefs.SetInt("store_rating", 1);
		menu.GetComponent<MenuScript>().menuFooter.HideRateGift();
	}
	
	public	void	BtnLike () {
	
		Application.OpenURL("https://www.facebook.com/YOUR_FACEBOOK_PAGE");
		// The page opens on every press, but the LikeBonus flag pays the 250 coins only once.
		if (UserPrefs.GetInt("LikeBonus", 0) == 0)
		{
			UserPrefs.SetInt("LikeBonus", 1);
			Setting.lastCoins += 250;
			Setting.SaveData();
			RefreshLabels();
		}
	}
	
	void	RefreshLabels () {
	
		GameObject	menu = GameObject.Find("MenuScript");
		// With no MenuScript object in the scene, nothing is refreshed. "{0:n0}" adds group
		// separators, for example 15000 shows as "15,000" in an English culture.
		if (menu != null)
		{
			MenuScript	script = menu.GetComponent<MenuScript>();
			script.coinsLabel.text = string.Format("{0:n0}", Setting.lastCoins);
			script.ticketsLabel.text = Setting.playerTicket.ToString();
		}
	}
}
