/*
 * Deals a board's cards into a scattered pile and fires played cards onto it, where each stays
 * visible for one more fire before fading and then being hidden. Start scatters the default
 * holder's children, fireCard advances earlier cards and sends newly played ones, and startMatch
 * resets every card.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoardDK : MonoBehaviour
{

    public List<CardDK> cardList;
    /// <summary>
    /// Cards sent to the pile by earlier fireCard calls: the first later call fades them, and the
    /// next removes and deactivates them.
    /// </summary>
    List<CardDK> fadeCardList;
    public GameObject holder, defaultHolder;

    // Start is called before the first frame update
    void Start()
    {
        fadeCardList = new List<CardDK>();

        int i = -1;
        foreach (Transform tr in defaultHolder.transform)
        {
            i++;
            RectTransform mTr = tr.GetComponent<RectTransform>();
            // Each child lands 100 units further right than the one before; child 2 ends at x
            // 920–949 and y 600–619, since integer Random.Range excludes its maximum.
            DOTween.To(() => mTr.anchoredPosition, x => mTr.anchoredPosition = x, new Vector2(Random.Range(720, 750) + (100 * i), Random.Range(600, 620)), 0.5f)
            .SetEase(Ease.OutCirc)
            .OnComplete(() =>
            {
                // The card is reparented only once its tween ends, so it moves inside its original
                // holder until then.
                mTr.SetParent(holder.transform);
            });
        }
    }

    public void fireCard()
    {
        // The loop runs backwards so that RemoveAt does not shift entries that are still to be
        // visited.
        for (int i = fadeCardList.Count - 1; i >= 0; i--)
        {
            if (fadeCardList[i].isFaded)
            {
                var card = fadeCardList[i];
                fadeCardList.RemoveAt(i);
                card.gameObject.SetActive(false);
            }
            else
            {
                fadeCardList[i].DoFade();
                fadeCardList[i].isFaded = true;
            }
        }
        int j = -1;

        for (int i = 0; i < cardList.Count; i++)
        {
            // A card is fired only if its world-space y is exactly 190; j counts only these cards,
            // so the pile offsets stay consecutive.
            if (cardList[i].transform.position.y == 190)
            {
                j++;
                fadeCardList.Add(cardList[i]);
                // Turning off raycast blocking stops a fired card from receiving pointer input.
                cardList[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
                RectTransform mTransform = cardList[i].GetComponent<RectTransform>();
                mTransform.SetParent(holder.transform);
                DOTween.To(() => mTransform.anchoredPosition, x => mTransform.anchoredPosition = x, new Vector2(Random.Range(720, 750) + (100 * j), Random.Range(600, 620)), 0.5f)
                    .SetEase(Ease.OutCirc)
                    .OnComplete(() =>
                    {
                    });

                mTransform.DORotate(new Vector3(1, 1, Random.Range(-5f, 5f)), 0.5f);
            }
        }
    }

    void _fireCard(List<int> cardListToFire)
    {

    }

    static TweenCallback pw;

    /// <summary>
    /// Each card's backToDefault is given the default holder, and the fade list is emptied so no
    /// card carries its pending fade into the new match.
    /// </summary>
    public void startMatch()
    {
        for (int i = 0; i < cardList.Count; i++)
        {
            cardList[i].backToDefault(defaultHolder.transform);
        }
        fadeCardList.Clear();
    }
}
