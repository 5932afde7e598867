/*
 * Tracks whether a popup is open and plays its open or close animation on each button call.
 */
using UnityEngine;

public class TicketWidow : MonoBehaviour {

	public	bool	isWindowOpen;
	
	void Start () {
	}
	
	void Update () {
	
	}
	
	public	void	BtnCloseTicket () {
		
		isWindowOpen = false;
		animation.Play("popup_close");
	}
	
	public	void	BtnOpenTicket () {
	
		isWindowOpen = true;
		animation.Play("popup_open");
	}

}
