/*
 * Singleton that loads named audio clips from Resources on Awake and plays them through NGUITools,
 * also handling the mute and vibration settings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    static public SoundManager Instance { get; private set; }

    public bool Mute
    {
        get
        {
            return NGUITools.soundVolume == 0;
        }
        set
        {
            // Mute sets both the NGUITools volume and the music source to 0 or 1, so unmuting
            // restores full volume, not an earlier level.
            bgm.volume = NGUITools.soundVolume = (value ? 0 : 1);
        }
    }
    public bool Vibration { get; set; }

    Dictionary<string, AudioClip> hashSound = new Dictionary<string, AudioClip>();

    public AudioSource bgm;

    private void Awake()
    {
        Instance = this;
        Load();
    }

    public void Load()
    {
        LoadSound("button", "Sound/button");
        LoadSound("pop_fever_voice", "Sound/fever_voice");
        LoadSound("pop_block_special_boom", "Sound/block_special_boom");
        LoadSound("pop_hanboot", "Sound/hanboot");
        LoadSound("pop_block_boom", "Sound/block_boom");

        LoadSound("pop_time_up_01", "Sound/time_up_01");
        LoadSound("pop_time_up_02", "Sound/time_up_02");

        LoadSound("new_record", "Sound/new_record");
        LoadSound("animal_get", "Sound/animal_get");
        LoadSound("score_popup", "Sound/score_popup");

        bgm.volume = NGUITools.soundVolume;
    }

    public AudioClip Sound(string key)
    {
        if(hashSound.ContainsKey(key) == false){
            return null;
        }

        return hashSound[key];
    }

    public void LoadSound(string name, string path)
    {
        // Dictionary.Add throws on a repeated name, so calling Load again after Awake throws on
        // the first key.
        hashSound.Add(name, Resources.Load(path) as AudioClip);
    }

    public void Play(string name)
    {
        NGUITools.PlaySound(Sound(name));
    }

    public void Play(string key, int start, int end)
    {
        // The key is a format string: "pop_time_up_0{0}" with start 1 and end 3 picks 1 or 2,
        // since the int Range excludes end, and plays pop_time_up_01 or pop_time_up_02.
        Play(string.Format(key, UnityEngine.Random.Range(start, end)));
    }

    public void Vibrate()
    {
        if(Vibration)
        {
            Handheld.Vibrate();
        }
    }
}
