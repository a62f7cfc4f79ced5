// Stand-in for NGUI (third-party Unity asset): TweenScale moves an object's local scale to a target
// over a duration, step by step on the player loop (unscaled time, as interface tweens are).
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    private Vector3 _from;
    private Vector3 _to;
    private float _duration;
    private float _elapsed;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        tween._from = go.transform.localScale;
        tween._to = scale;
        tween._duration = duration;
        tween._elapsed = 0f;
        tween.enabled = true;
        if (duration <= 0f)
        {
            go.transform.localScale = scale;
            tween.enabled = false;
        }
        return tween;
    }

    private void Update()
    {
        _elapsed += Time.unscaledDeltaTime;
        float f = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
        transform.localScale = Vector3.Lerp(_from, _to, f);
        if (f >= 1f)
        {
            enabled = false;
        }
    }
}
