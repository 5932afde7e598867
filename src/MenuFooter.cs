/*
 * Records the current menu page and turns on the "Selected" child only under the footer button
 * whose name equals the page's enum name. The button row hides on the Loading and Searching pages.
 */
using UnityEngine;

public class MenuFooter : MonoBehaviour {

	public	MenuPages	currentPage;

	public	void	Show (MenuPages page) {

		currentPage = page;
		Transform	buttons = transform.Find("Buttons");
		buttons.gameObject.SetActive(page != MenuPages.Loading && page != MenuPages.Searching);
		for (int i = 0; i < buttons.childCount; i++)
		{
			Transform	selected = buttons.GetChild(i).Find("Selected");
			if (selected != null)
				selected.gameObject.SetActive(buttons.GetChild(i).name == page.ToString());
		}
	}

	public	void	HideRateGift () {
		transform.Find("Buttons/Rate/Gift").gameObject.SetActive(false);
	}
}
