/*
 * Shows a number that either jumps to a value or counts to it over about a second; each call stops
 * a running count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number that counts to its new value over one second.
/// </summary>
public class TextCounterView : MonoBehaviour
{
    public Text Value;

    private int _value;

    public void ForceSetValue(int value)
    {
        StopAllCoroutines();
        _value = value;
        Value.text = value.ToString();
    }

    public void SetValue(int value)
    {
        StopAllCoroutines();
        StartCoroutine(Count(_value, value));
        // The target is stored at once, so a second call counts from this target, not from the
        // number on screen.
        _value = value;
    }

    private IEnumerator Count(int from, int to)
    {
        for (var t = 0f; t < 1; t += Time.deltaTime)
        {
            Value.text = ((int)(from + (to - from) * t)).ToString();
            yield return null;
        }
        Value.text = to.ToString();
    }
}
