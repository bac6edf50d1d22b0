/*
 * Plays music and sound effects through two AudioSources that Start adds to the singleton's
 * object: a looping one for background music and one for one-shot effects. Volumes are read from
 * PlayerPrefs as integers, default to 1 when unset, and are reapplied before each play.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    private AudioSource bgmOutput;
    private AudioSource eftOutput;

    public AudioClip bgm_Main;
    public AudioClip bgm_List;
    public AudioClip bgm_Game;

    public AudioClip eft_BtnClick;
    public AudioClip eft_BtnClick2;
    public AudioClip eft_BtnClick3;

    public AudioClip eft_ClearStage;

    public AudioClip eft_Game_Clear;

    public AudioClip eft_Game_TileTouch1;

    public AudioClip eft_Fill_Star;
    public AudioClip eft_Fill_Star2;
    public AudioClip eft_Fill_Star3;

    public float eftVolume;
    public float bgmVolume;

    void Start()
    {
        // Writes through GetInstance. Until this runs, both sources are null, so playBGM and
        // playEFT need Start to have run first.
        SoundManager.GetInstance.bgmOutput = this.gameObject.AddComponent<AudioSource>();
        SoundManager.GetInstance.eftOutput = this.gameObject.AddComponent<AudioSource>();
        SoundManager.GetInstance.bgmOutput.loop = true;
        SoundManager.GetInstance.bgmVolumeSetting();
        SoundManager.GetInstance.eftVolumeSetting();
    }

    public void playBGM(AudioClip source)
    {
        // Requesting the clip already assigned does nothing, so the same music is not restarted.
        if(bgmOutput.clip != source)
        {
            bgmOutput.volume = bgmVolume;
            bgmOutput.clip = source;
            bgmOutput.Play();
        }
    }

    public void playEFT(AudioClip source)
    {
        eftOutput.volume = eftVolume;
        // PlayOneShot lets overlapping effects share one source without cutting each other off.
        eftOutput.PlayOneShot(source);
    }

    public void bgmVolumeSetting()
    {
        // On the first run the key is stored as 1, for full volume. Later runs use the stored
        // value, so a stored 0 mutes the music.
        if (PlayerPrefs.HasKey("BgmVolume") == false)
        {
            PlayerPrefs.SetInt("BgmVolume", 1);
            bgmVolume = PlayerPrefs.GetInt("BgmVolume");
            bgmOutput.volume = bgmVolume;
        }
        else
        {
            bgmVolume = PlayerPrefs.GetInt("BgmVolume");
            bgmOutput.volume = bgmVolume;
        }
    }

    public void eftVolumeSetting()
    {
        if (PlayerPrefs.HasKey("EftVolume") == false)
        {
            PlayerPrefs.SetInt("EftVolume", 1);
            eftVolume = PlayerPrefs.GetInt("EftVolume");
            eftOutput.volume = eftVolume;
        }
        else
        {
            eftVolume = PlayerPrefs.GetInt("EftVolume");
            eftOutput.volume = eftVolume;
        }
    }

}
