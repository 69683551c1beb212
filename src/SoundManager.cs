/*
 * Plays the game's short sound effects from one persistent object, with a separate AudioSource for
 * each effect so that different effects can overlap. The Instance property creates that object on
 * first use. Awake loads each clip from Resources and attaches it to its own source, and each Play
 * method restarts one source. Muting works by toggling the sources' enabled flags, either all of
 * them through PlayOrStopSoundAudio or only the brick and prop ones through StopBrickAudio and
 * OpenBrickAudio.
 */
using UnityEngine;

/// <summary>
/// 声音管理类
/// </summary>
public class SoundManager : MonoBehaviour {

    private static SoundManager instance;//单例

    private AudioSource clickAudio;
    private AudioSource brickAudio;
    private AudioSource rewardAudio;
    private AudioSource lostAudio;
    private AudioSource propAudio;
    private AudioSource propHeartAudio;
    private AudioSource ChangePanelAudio;

    private AudioClip ChangePanelClip;
    private AudioClip clickClip;
    private AudioClip brickClip;
    private AudioClip rewardClip;
    private AudioClip lostClip;
    private AudioClip propClip;
    private AudioClip propHearyClip;

    public static SoundManager Instance
    {
        get {
            //第一次被访问时创建AudioManager
            if (instance == null)
            {
                // AddComponent runs Awake at once on this new active object, so every source and
                // clip is set up before the reference is returned.
                instance = new GameObject("AudioManager").AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    void Awake () {
        // Each clip path is relative to a Resources folder; a missing file makes Load return null,
        // and that source then has no clip to play.
        clickAudio = gameObject.AddComponent<AudioSource>();
        clickClip = Resources.Load<AudioClip>("SoundClip/Click");
        clickAudio.clip = clickClip;

        brickAudio = gameObject.AddComponent<AudioSource>();
        brickClip = Resources.Load<AudioClip>("SoundClip/Brick");
        brickAudio.clip = brickClip;

        rewardAudio = gameObject.AddComponent<AudioSource>();
        rewardClip = Resources.Load<AudioClip>("SoundClip/Reward");
        rewardAudio.clip = rewardClip;

        lostAudio = gameObject.AddComponent<AudioSource>();
        lostClip = Resources.Load<AudioClip>("SoundClip/Lost");
        lostAudio.clip = lostClip;

        propAudio = gameObject.AddComponent<AudioSource>();
        propClip = Resources.Load<AudioClip>("SoundClip/Prop");
        propAudio.clip = propClip;

        propHeartAudio = gameObject.AddComponent<AudioSource>();
        propHearyClip = Resources.Load<AudioClip>("SoundClip/Prop2");
        propHeartAudio.clip = propHearyClip;

        ChangePanelAudio = gameObject.AddComponent<AudioSource>();
        ChangePanelClip = Resources.Load<AudioClip>("SoundClip/shcklnch");
        ChangePanelAudio.clip = ChangePanelClip;


        brickAudio.playOnAwake = false;
        rewardAudio.playOnAwake = false;
        lostAudio.playOnAwake = false;
        propAudio.playOnAwake = false;

        // Keeps the sources alive across scene loads so the singleton reference stays valid.
        DontDestroyOnLoad(gameObject);//在切换场景的时候不销毁
    }

    public void PlayChangePanelAudio()
    {
        ChangePanelAudio.clip = ChangePanelClip;
        ChangePanelAudio.Play();
    }

    public void PlayClickButtonAudio()
    {
        clickAudio.clip = clickClip;
        // Play restarts the source from the beginning, so a quick second click cuts off the first.
        clickAudio.Play();
    }

    public void PlayBrickAudio()
    {
        brickAudio.clip = brickClip;
        brickAudio.Play();
    }

    public void StopBrickAudio()
    {
        // Only the brick source and the two prop sources are turned off; click, reward, lost and
        // panel sounds keep working. A disabled AudioSource does not play when Play is called.
        brickAudio.enabled = false;
        propHeartAudio.enabled = false;
        propAudio.enabled = false;
    }

    public void OpenBrickAudio()
    {
        // Turns on the same three sources whatever PlayOrStopSoundAudio last set.
        brickAudio.enabled = true;
        propHeartAudio.enabled = true;
        propAudio.enabled = true;
    }

    public void PlayRewardAudio()
    {
        rewardAudio.clip = rewardClip;
        rewardAudio.Play();
    }
    
    public void PlayLostAudio()
    {
        lostAudio.clip = lostClip;
        lostAudio.Play();
    }

    public void PlayPropHeartAudio()
    {
        propHeartAudio.clip = propHearyClip;
        propHeartAudio.Play();
    }

    public void PlayPropAudio()
    {
        propAudio.clip = propClip;
        propAudio.Play();
    }

    /// <summary>
    /// 1 disables every effect source and 0 enables them; any other value changes nothing.
    /// </summary>
    public void PlayOrStopSoundAudio(int index)
    {
        if(index == 1)
        {
            clickAudio.enabled = false;
            brickAudio.enabled = false;
            rewardAudio.enabled = false;
            lostAudio.enabled = false;
            propAudio.enabled = false;
            propHeartAudio.enabled = false;
            ChangePanelAudio.enabled = false;
        }
        else if(index == 0)
        {
            clickAudio.enabled = true;
            brickAudio.enabled = true;
            rewardAudio.enabled = true;
            lostAudio.enabled = true;
            propAudio.enabled = true;
            propHeartAudio.enabled = true;
            ChangePanelAudio.enabled = true;
        }
    }
}
