/*
 * Keeps the goalkeeper's difficulty level in the range 0–9 and applies it to the keeper's capsule
 * collider radii, to gameScript.tepkiSuresi, to the keeper's body texture and to a board of UI
 * widgets showing the level, name, country, photo, flag and colour. Awake starts at level 0 and
 * fills the board. SetGKLevel applies a level and redraws everything at once. IncreaseGKLevel
 * moves one step and hands the visual change to a coroutine, which hides the board, swaps its
 * contents and body texture midway, then brings it back.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class GoalKeeper : MonoBehaviour {
	//ayarlar
	public int gkLevel;
	/// <summary>
	/// The board's children are found by fixed path names such as "gk-level/Label" and
	/// "gk-bar/gk-photo", so renaming a child breaks every lookup that uses it.
	/// </summary>
	public GameObject gkBoard;
	public GameScript gameScript;
	public UILabel guiGoalkeeperText;
	/// <summary>
	/// Rest position of the announcement text; the animation slides it in from two screen widths to
	/// the right and out to two screen widths to the left.
	/// </summary>
	private Vector3 guiTextPosition = new Vector3(0,270,0);
	
	/// <summary>
	/// Each per-level array is indexed by gkLevel, which can reach 9, so each needs ten entries.
	/// </summary>
	public Texture[] gkTextures;
	public string[] gkNames;
	public string[] gkCountries;
	public Texture[] gkFlags;
	public Texture[] gkPhotos;
	public Color[] gkColors;
	
	Collider col;
	void Awake()
	{
		gkLevel = 0;
		guiGoalkeeperText.enabled = false;
		// Cached keeper collider, disabled at start and again on every level change.
		col = transform.Find("GK").collider;
		col.enabled = false;
		
		// The label shows the level 1-based, so level 0 displays "1".
		gkBoard.transform.Find("gk-level/Label").GetComponent<UILabel>().text = (gkLevel+1).ToString();
		gkBoard.transform.Find("gk-name").GetComponent<UILabel>().text = getGKName(gkLevel);
		gkBoard.transform.Find("gk-bar/gk-photo").GetComponent<UITexture>().material.mainTexture = gkPhotos[gkLevel];
		gkBoard.transform.Find("gk-country").GetComponent<UILabel>().text = gkCountries[gkLevel];
		gkBoard.transform.Find("gk-country/gk-flag").GetComponent<UITexture>().material.mainTexture = gkFlags[gkLevel];
		gkBoard.transform.Find("gk-bar").GetComponent<UISprite>().color = gkColors[gkLevel];
		gkBoard.transform.Find("gk-level/gk-color").GetComponent<UISprite>().color = gkColors[gkLevel];
	}
	/// <summary>
	/// Builds a short name from an entry split by a newline: first character, ". ", then the second
	/// line; "X\nYyy" gives "X. Yyy". Each entry therefore needs a newline.
	/// </summary>
	string getGKName(int level)
	{
		string gkName = gkNames[level];
		gkName = gkName[0] + ". " + gkName.Split('\n')[1];
		return gkName;
	}
	public void SetGKLevel(int level)
	{
		gkLevel = level;
		// Out-of-range input is clamped, e.g. 12 becomes 9 and -3 becomes 0.
		gkLevel = Mathf.Clamp(gkLevel, 0, 9);
		transform.Find("GK").collider.enabled = false;
		
		CapsuleCollider[] cols = transform.GetComponentsInChildren<CapsuleCollider>();
        foreach(CapsuleCollider coll in cols)
		{
			// Radius grows 10% per level: level 0 gives 0.15, level 9 gives (1 + 0.9) × 0.15 =
			// 0.285.
			coll.radius = (1+gkLevel/10f) * 0.15f;
		}
		// Rises by 0.02 per level, from 0.24 at level 0 to 0.24 + 9 × 0.02 = 0.42 at level 9.
		gameScript.tepkiSuresi = 0.24f + gkLevel * 0.02f;
		transform.FindChild("GoalKeeper").renderer.material.mainTexture = gkTextures[gkLevel];

		
		gkBoard.transform.Find("gk-level/Label").GetComponent<UILabel>().text = (gkLevel+1).ToString();
		gkBoard.transform.Find("gk-name").GetComponent<UILabel>().text = getGKName(gkLevel);
		gkBoard.transform.Find("gk-bar/gk-photo").GetComponent<UITexture>().material.mainTexture = gkPhotos[gkLevel];
		gkBoard.transform.Find("gk-country").GetComponent<UILabel>().text = gkCountries[gkLevel];
		gkBoard.transform.Find("gk-country/gk-flag").GetComponent<UITexture>().material.mainTexture = gkFlags[gkLevel];
		gkBoard.transform.Find("gk-bar").GetComponent<UISprite>().color = gkColors[gkLevel];
		gkBoard.transform.Find("gk-level/gk-color").GetComponent<UISprite>().color = gkColors[gkLevel];
	}
	public void IncreaseGKLevel(bool increase)
	{
		// At either end the clamp holds the level, e.g. increasing at 9 stays 9, yet the animation
		// still replays.
		gkLevel = increase?gkLevel+1:gkLevel-1;
		gkLevel = Mathf.Clamp(gkLevel, 0, 9);
		col.enabled = false;
		
		CapsuleCollider[] cols = transform.GetComponentsInChildren<CapsuleCollider>();
        foreach(CapsuleCollider coll in cols)
		{
			coll.radius = (1+gkLevel/10f) * 0.15f;
		}
		gameScript.tepkiSuresi = 0.24f + gkLevel * 0.02f;
		// Stops a run already in progress, so repeated calls restart the animation.
		StopAllCoroutines();
		StartCoroutine("GKLevelAnimation");
	}
	/// <summary>
	/// Runs about 2.35 s in total (0.5 + 0.35 + 0.15 + 0.35 + 0.75 + 0.25), applying the new
	/// gkLevel midway.
	/// </summary>
	IEnumerator GKLevelAnimation()
	{
		GameObject gklevelbar = gkBoard.transform.Find("gk-level").gameObject;
		GameObject gkBar = gkBoard.transform.Find("gk-bar").gameObject;
		GameObject gkCountry = gkBoard.transform.Find("gk-country").gameObject;
		GameObject gkName = gkBoard.transform.Find("gk-name").gameObject;
		
		guiGoalkeeperText.transform.localPosition = guiTextPosition + Vector3.right * Screen.width * 2;
		guiGoalkeeperText.enabled = true;
		// Slides the text in over 0.25 s; the first wait then leaves it on screen.
		TweenPosition.Begin(guiGoalkeeperText.gameObject,0.25f,guiTextPosition).method = UITweener.Method.EaseInOut;
		
		yield return new WaitForSeconds(0.5f);
		// Name, country and level shrink to zero and name and country move 100 units right, hiding
		// the old values before the swap.
		TweenScale.Begin(gkName,0.25f, Vector3.zero);
		TweenScale.Begin(gkCountry,0.25f, Vector3.zero);
		TweenPosition.Begin(gkName,0.25f,gkName.transform.localPosition + Vector3.right * 100);
		TweenPosition.Begin(gkCountry,0.25f,gkCountry.transform.localPosition + Vector3.right * 100);
		TweenScale.Begin(gklevelbar,0.25f,Vector3.zero);	

		yield return new WaitForSeconds(0.35f);
		// The bar swells to 1.35 while spinning three times with growing durations.
		TweenScale.Begin(gkBar,0.85f,new Vector3(1.35f,1.35f,1.35f)).method = UITweener.Method.EaseInOut;
		TweenRotation.Begin(gkBar,0.15f,Quaternion.Euler(0,359,0));
		
		yield return new WaitForSeconds(0.15f);
		// Resetting to identity before each new rotation tween gives every spin the same start.
		gkBar.transform.localRotation = Quaternion.identity;
		TweenRotation.Begin(gkBar,0.35f,Quaternion.Euler(0,359,0));
		
		yield return new WaitForSeconds(0.35f);
		gkBar.transform.localRotation = Quaternion.identity;
		TweenRotation.Begin(gkBar,0.5f,Quaternion.Euler(0,359,0));
		TweenScale.Begin(gkBar,0.5f,Vector3.one).method = UITweener.Method.EaseInOut;
		
		// Board contents change here, while the other widgets are scaled to zero and the bar is
		// enlarged and spinning.
		gkBoard.transform.Find("gk-level/Label").GetComponent<UILabel>().text = (gkLevel+1).ToString();
		gkBoard.transform.Find("gk-name").GetComponent<UILabel>().text = getGKName(gkLevel);
		gkBoard.transform.Find("gk-bar/gk-photo").GetComponent<UITexture>().mainTexture = gkPhotos[gkLevel];
		gkBoard.transform.Find("gk-country").GetComponent<UILabel>().text = gkCountries[gkLevel];
		gkBoard.transform.Find("gk-country/gk-flag").GetComponent<UITexture>().material.mainTexture = gkFlags[gkLevel];
		gkBoard.transform.Find("gk-bar").GetComponent<UISprite>().color = gkColors[gkLevel];
		gkBoard.transform.Find("gk-level/gk-color").GetComponent<UISprite>().color = gkColors[gkLevel];
		
		yield return new WaitForSeconds(0.75f);
		gkBar.transform.localRotation = Quaternion.identity;
		// The keeper's body texture changes only here, about 2.1 s after the animation starts.
		transform.FindChild("GoalKeeper").renderer.material.mainTexture = gkTextures[gkLevel];
		
		// Sends the text off to the left over 0.25 s.
		TweenPosition.Begin(guiGoalkeeperText.gameObject,0.25f,guiTextPosition + Vector3.left * Screen.width * 2).method = UITweener.Method.EaseInOut;
		TweenScale.Begin(gkName,0.25f,Vector3.one);
		TweenScale.Begin(gkCountry,0.25f,Vector3.one);
		// Moves name and country back by the same 100 units they were shifted right.
		TweenPosition.Begin(gkName,0.25f,gkName.transform.localPosition - Vector3.right * 100);
		TweenPosition.Begin(gkCountry,0.25f,gkCountry.transform.localPosition - Vector3.right * 100);
		TweenScale.Begin(gklevelbar,0.25f,Vector3.one);		
		
		yield return new WaitForSeconds(0.25f);
	}
}
