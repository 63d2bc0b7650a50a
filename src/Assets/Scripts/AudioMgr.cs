using UnityEngine;

public class AudioMgr : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Singleton
    //--------------------------------------------------------------------------

    private static AudioMgr _instance = null;
    public static AudioMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject t_obj = new GameObject("AudioMgr");
                t_obj.AddComponent<AudioSource>();

                _instance = t_obj.AddComponent<AudioMgr>();
            }
            return _instance;
        }
    }

    //--------------------------------------------------------------------------
    // Value
    //--------------------------------------------------------------------------

    public float volume = 1f;

    AudioSource Audio_SFX = null;

    //--------------------------------------------------------------------------
    // Constructor
    //--------------------------------------------------------------------------

    private void Awake()
    {
        _instance = this;
        Audio_SFX = GetComponent<AudioSource>();

        DontDestroyOnLoad(gameObject);
    }

    //--------------------------------------------------------------------------
    // Play
    //--------------------------------------------------------------------------

    public void PlaySFX(AudioClip _clip)
    {
        Audio_SFX.PlayOneShot(_clip, volume);
    }
}
