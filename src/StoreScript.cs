/*
 * Shows one store view at a time by activating only the child whose name equals the view's enum
 * name, so child names must match StoreViews names. The Change methods load the texture at
 * Setting's current index from each store list and apply it to the menu's stadium, ball or player.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour {

	public	StoreViews	currentView;

	public	void	ChangeView (StoreViews view) {

		currentView = view;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(transform.GetChild(i).name == view.ToString());
	}

	public	void	GotoBack () {
		ChangeView(StoreViews.Store);
	}

	public	void	Reset () {
		ChangeView(StoreViews.Default);
	}

	MenuScript	Menu () {
		return GameObject.Find("MenuScript").GetComponent<MenuScript>();
	}

	static	Texture	Load (StoreItem[] items, int index) {
		return Resources.Load(items[index].texture) as Texture;
	}

	void	SetPlayer (int material, Texture texture) {
		// Material slots on the first SkinnedMeshRenderer under the player, inactive ones
		// included: 0 jersey, 1 skin, 2 crampon.
		Menu().player.GetComponentsInChildren<SkinnedMeshRenderer>(true)[0].materials[material].SetTexture("_MainTex", texture);
	}

	public	void	ChangeStadium (bool saved) {
		Menu().stadium.renderer.material.mainTexture = Load(Setting.storeStadium, Setting.currentStadium);
	}

	public	void	ChangeBall (bool saved) {
		Menu().ball.renderer.material.mainTexture = Load(Setting.storeBall, Setting.currentBall);
	}

	public	void	ChangeSkin (bool saved) {
		SetPlayer(1, Load(Setting.storeSkin, Setting.currentSkin));
	}

	public	void	ChangeJersey (bool saved) {
		SetPlayer(0, Load(Setting.storeJersey, Setting.currentJersey));
	}

	public	void	ChangeCrampon (bool saved) {
		SetPlayer(2, Load(Setting.storeCrampon, Setting.currentCrampon));
	}
}
