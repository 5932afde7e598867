/*
 * Shows the active sale package with a live countdown. SetPackage enables the collider, the
 * package's object and popup, caches their time-label children and starts ActivateTimer, which
 * reschedules itself every second. At zero time left, or for None, the timer is cancelled and the
 * collider and package objects are turned off.
 */
using UnityEngine;

public class Sales : MonoBehaviour {

	public	Color[]		packageColors;
	public	GameObject[]	packageObjects;
	
	public	GameObject[]	packagePopups;
	
	Transform[]		timeLabels = new Transform[2];
	
	void Start () {
		
		SetPackage(Setting.currentSalePackage);
	}
	
	void Update () {
	
	}
	
	public	void	SetPackage (SalePackage package) {
	
		if (package == SalePackage.None)
		{
			CancelInvoke("ActivateTimer");
			gameObject.collider.enabled = false;
			
			foreach (GameObject go in packageObjects)
				if (go != null)
					go.SetActive(false);
		}
		else
		{
			gameObject.collider.enabled = true;
			packageObjects[(int) package].SetActive(true);
			
			packagePopups[(int) package].SetActive(true);
			
			timeLabels[0] = packageObjects[(int) package].transform.Find("time-label");
			timeLabels[1] = packagePopups[(int) package].transform.Find("time-label");
			
			ActivateTimer();
		}
	}
	
	void	ActivateTimer () {
	
		int	now = (int) (System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
		int	time = Setting.salePackageEndTime - now;
		
		if (time <= 0)
		{
			SetPackage(SalePackage.None);
			return;
		}
		
		// Splits the remaining seconds into hours, minutes and seconds; 3725 seconds shows
		// 01:02:05.
		int	h = time / 3600;
		int	m = (time - h * 60 * 60) / 60;
		int	s = time % 60;
		
		timeLabels[0].GetComponent<UILabel>().text = h.ToString("00") + ":" +  m.ToString("00") + ":"  + s.ToString("00");
		timeLabels[1].GetComponent<UILabel>().text = h.ToString("00") + ":" +  m.ToString("00") + ":"  + s.ToString("00");
		
		Invoke("ActivateTimer", 1.0f);
		
	}
	
}
