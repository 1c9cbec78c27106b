/*
 * A static audio helper that builds three persistent AudioSource objects from prefabs in Resources
 * when the class is first used. It plays background music and sound effects through them. PlayBGM
 * does not reload a track whose name is already playing. The button sound and the general sound
 * effects use separate instances of the same prefab, so they can play at the same time.
 */
using System;
using UnityEngine;

public class SoundUtils : MonoBehaviour
{
    public static AudioSource bgmAudioSource;

    private static String playingBgmName;
        
    public static AudioSource buttonSeAudioSource;

    public static AudioSource seAudioSource;

    static SoundUtils()
    {
        // HomeUI画面でスピーカーをタップ->音声ファイルを選択するのですが、
        // AudioSoruceがないとbgmAudioSourceが生成されていないため、
        // NullReferenceExceptionが発生していました。それを改善したものに書き換えました
        var bgmAudioSourcePrefab = (GameObject)Resources.Load("Prefab/BGM Audio Source");
        // The static constructor runs once, before the first access to any static member, so the
        // sources exist before any play method uses them.
        var bgmAudioSourceObject = Instantiate(bgmAudioSourcePrefab);
        // Keeps the object alive across scene loads, so the static references stay valid.
        DontDestroyOnLoad(bgmAudioSourceObject);
        bgmAudioSource = bgmAudioSourceObject.GetComponent<AudioSource>();

        var buttonSeAudioSourcePrefab = (GameObject)Resources.Load("Prefab/Button SE Audio Source");
        var buttonSeAudioSourceObject = Instantiate(buttonSeAudioSourcePrefab);
        DontDestroyOnLoad(buttonSeAudioSourceObject);
        buttonSeAudioSource = buttonSeAudioSourceObject.GetComponent<AudioSource>();

        // A second instance of the button prefab, so PlaySE can swap its clip without changing the
        // button sound.
        var seAudioSourceObject = Instantiate(buttonSeAudioSourcePrefab);
        DontDestroyOnLoad(seAudioSourceObject);
        seAudioSource = seAudioSourceObject.GetComponent<AudioSource>();
    }
    
    public static void PlayBGM(String fileName)
    {
        // playingBgmName starts as null, so the first call always loads and plays a clip.
        if (fileName.Equals(playingBgmName))
        {
            return;
        }

        // Loads the clip from the Sound folder under Resources.
        bgmAudioSource.clip = Resources.Load<AudioClip>("Sound/" + fileName);
        bgmAudioSource.Play();
        playingBgmName = fileName;
    }

    public static void PlayButtonSE()
    {
        // Plays whichever clip the prefab assigned to this source.
        buttonSeAudioSource.Play();
    }

    public static void PlaySE(String fileName)
    {
        // Loads the clip again on every call; unlike PlayBGM, there is no same-name check.
        seAudioSource.clip = Resources.Load<AudioClip>("Sound/" + fileName);
        seAudioSource.Play();
    }
}
