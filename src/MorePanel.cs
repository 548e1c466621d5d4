/*
 * Swaps visibility between this panel and the LoadingControl singleton's mini-game panel: showing
 * one hides the other.
 */
using UnityEngine;

public class MorePanel:MonoBehaviour {

	public void closePanel() {
		LoadingControl.instance.miniGamePanel.SetActive (true);
		gameObject.SetActive (false);
	}

	public void openPanel() {
		LoadingControl.instance.miniGamePanel.SetActive (false);
		gameObject.SetActive (true);
	}

}
