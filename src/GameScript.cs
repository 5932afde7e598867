using UnityEngine;

/// <summary>
/// The Game scene's shot cycle: a shot is open until ShootEnd scores it, and the next one starts after a pause.
/// In multiplayer each shot's points go to the server.
/// </summary>
public class GameScript : MonoBehaviour {

	public float tepkiSuresi;
	public bool targetMode;
	public MultiPlayer multiPlayer;
	public GameButton gameButton;
	public GoalTarget goalTarget;
	public int score;
	public int shots;
	bool changePos;

	void Awake () {
		GameObject multiObj = GameObject.Find ("MultiPlayer");
		if (multiObj != null) {
			multiPlayer = multiObj.GetComponent<MultiPlayer> ();
		}
		if (Setting.multiMode && Setting.multiGameMode == MultiGameModes.Target) {
			targetMode = true;
		} else if (Setting.multiMode && Setting.multiGameMode == MultiGameModes.Skill) {
			targetMode = false;
		}
		Setting.shootEnded = false;
	}

	void Start () {
		changePos = goalTarget.changePos;
		// Invokes run after this frame's Start calls, so GoalTarget has set itself up by then.
		Invoke ("NewShot", 0f);
	}

	public void ShootEnd (int points, bool goalPost, bool hitWall) {
		if (Setting.shootEnded) {
			return;
		}
		Setting.shootEnded = true;
		score += points;
		shots++;
		if (Setting.multiMode && multiPlayer != null) {
			multiPlayer.SendPoints (points);
		}
		// A multiplayer match is five shots; then the result comes from the server.
		if (!Setting.multiMode || shots < 5) {
			Invoke ("NewShot", 2f);
		}
	}

	void NewShot () {
		Setting.shootEnded = false;
		goalTarget.Reset ();
		if (changePos) {
			goalTarget.changePos = true;
		}
	}
}
