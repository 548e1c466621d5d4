/*
 * Lifts and turns the target, then flattens it, while it also slides four units right, and plays
 * that four times as a yoyo.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence s = DOTween.Sequence();
        s.Append(target.DOMoveY(2, 1));
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        s.Append(target.DOScaleY(0.2f, 1));
        // Duration() is read after both appends, so it is 2 seconds, and the insert at 0 spans the
        // whole sequence without lengthening it.
        s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());
        s.SetLoops(4, LoopType.Yoyo);
    }
}
