using DG.Tweening;
using UnityEngine;

public class CardDK : MonoBehaviour
{
	public bool isFaded;

	public void DoFade()
	{
		CanvasGroup cg = GetComponent<CanvasGroup>();
		DOTween.To(() => cg.alpha, x => cg.alpha = x, 0.5f, 0.3f).SetId(this);
	}

	/// <summary>
	/// Back under parent, shown, unfaded and receiving pointer events again.
	/// </summary>
	public void backToDefault(Transform parent)
	{
		DOTween.Kill(this);
		transform.SetParent(parent);
		gameObject.SetActive(true);
		isFaded = false;
		CanvasGroup cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
	}
}
