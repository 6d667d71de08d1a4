using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the trip results; its value fades in after the delay.
/// </summary>
public class ResultLine : MonoBehaviour
{
    public Text Value;

    public void Show(int value)
    {
        Show(value, 0);
    }

    public void Show(int value, float delay)
    {
        gameObject.SetActive(true);
        Value.text = value.ToString();
        Value.color = Color.clear;
        Value.DOColor(Color.white, 0.5f).SetDelay(delay).Play();
    }
}
