using UnityEngine;

public class SoundManager : MonoBehaviour {
    private static SoundManager _instance;

    // Singleton
    public static SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Clip indices used by PlaySound are listed below; an index outside fxClips throws.
    /// </summary>
    public AudioSource menuMusic;
    /*0 - Botón largo
     *1 - Botón
     *2 - Ícono
     *3 - rayo
     *4 - whooosh
     *5 - monedas
     */
    public AudioClip[] fxClips;

    public static class Sounds
    {
        public const int COINS = 5;
    }

	void Awake()
	{
		// Only the first instance is kept. Any later one destroys its whole GameObject, so nothing
		// else should live on that object.
		if (_instance == null)
		{
			//If I am the first instance, make me the Singleton
			_instance = this;
		}
		else
		{
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if (this != _instance)
				Destroy(this.gameObject);
		}
	}

    public void PlaySound (int clip)
    {
        menuMusic.PlayOneShot(fxClips[clip]);
    }
}
