using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down to a local end time, showing the time left as hours, minutes and seconds
/// (e.g. "01:05:09"); it stays at "00:00:00" once the end time has passed.
/// </summary>
public class TimerDisplay : MonoBehaviour
{
    [SerializeField]
    private Text timerText;

    private DateTime endTime;

    public void SetData(DateTime endTime)
    {
        this.endTime = endTime;
        UpdateText();
    }

    void Update()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        TimeSpan left = endTime - DateTime.Now;
        if (left < TimeSpan.Zero) left = TimeSpan.Zero;
        string text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        if (timerText != null && timerText.text != text) timerText.text = text;
    }
}
