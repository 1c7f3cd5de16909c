// Stand-in for the NGUI plug-in's pieces the game uses: NGUITools' sound volume (kept in
// PlayerPrefs, so a mute survives a restart) and PlaySound (prints the clip's name while the volume
// is above 0), and the TweenScale animation.
using System;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    public static void PlaySound(AudioClip clip)
    {
        if (clip != null && soundVolume > 0f)
            Console.WriteLine("sound: " + clip.name);
    }
}

/// <summary>Scales its object from "from" to "to" over duration while enabled; Reset rewinds.</summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one * 1.2f;
    public float duration = 0.2f;
    float factor;

    public void Reset()
    {
        factor = 0f;
        transform.localScale = from;
    }

    void Update()
    {
        factor = Mathf.Clamp(factor + Time.deltaTime / duration, 0f, 1f);
        transform.localScale = from + (to - from) * factor;
        if (factor >= 1f)
            enabled = false;
    }
}
