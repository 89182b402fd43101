using UnityEngine;

/// <summary>
/// Lives on the scene object GameMusicObject and is kept across scene loads; every sound is
/// silenced while the saved settings have DisableSound.
/// </summary>
public class GameMusicScript : MonoBehaviour
{
    const int MusicCount = 3;
    static readonly System.Random random = new System.Random();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void PlayRandomMusic()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (DataSave.GameSettings.Load().DisableSound)
        {
            audioSource.Stop();
            return;
        }

        audioSource.clip = Resources.Load<AudioClip>("Content/Music/Music" + random.Next(1, MusicCount + 1));
        audioSource.Play();
    }

    public void PlayExitReached()
    {
        PlaySound("Content/Sounds/ExitReached");
    }

    public void PlayPlayerKilled()
    {
        PlaySound("Content/Sounds/PlayerKilled");
    }

    private void PlaySound(string path)
    {
        if (!DataSave.GameSettings.Load().DisableSound)
        {
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(path));
        }
    }
}
