/*
 * Plays audio through one AudioSource on the same object, from a playlist of Track assets loaded
 * from Resources or added at runtime. The PlayTrack overloads stop the current sound, remember the
 * track in _currentTrack and start the clip after an optional delay; PlayNextTrack, PlayAll and
 * the loop helpers build sequences on top of that, stepping by the current track's position in
 * playlist. The delayed variants run through the DoDelayed coroutines, and the volume property
 * writes straight through to the AudioSource. On a Bolt client, Start registers the controller
 * under controllerName with SoundManager, which other code uses to find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController:Bolt.GlobalEventListener
{
    #region Private things

    /// <summary>
    /// Backing value for volume; PlayTrack reapplies it to the AudioSource on every play.
    /// </summary>
    private float _volume;
    private AudioSource _mainSoundPlayer;
    /// <summary>
    /// The track last started; PlayNextTrack and PlayPreviousTrack find their position from its
    /// index in playlist.
    /// </summary>
    private Track _currentTrack;

    [Serializable]
    public class SoundControllerException : Exception
    {
        public SoundControllerException() { }
        public SoundControllerException(string message) : base(message) { }
        public SoundControllerException(string message, Exception inner) : base(message, inner) { }
        protected SoundControllerException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    #endregion Private things

    #region Public things
    public string controllerName;
    /// <summary>
    /// Subfolder under Resources/Tracks that LoadTracks reads, e.g. "Menu" loads
    /// Resources/Tracks/Menu.
    /// </summary>
    public string loadFolder;
    public bool playAutomaticaly;

    /// <summary>
    /// The setter also writes to the AudioSource, so _mainSoundPlayer must already be assigned, as
    /// Awake ensures.
    /// </summary>
    public float volume
    {
        get { return _volume; }
        set { _volume = value; _mainSoundPlayer.volume = _volume; }
    }

    public List<Track> playlist = new List<Track>();

    #endregion Public things


    #region Play Functions

    /// <summary>
    /// A volume of -1 or below keeps the current volume. Errors during playback are logged, not
    /// thrown, but a negative delay throws to the caller. The track built here is not in playlist,
    /// so a later PlayNextTrack finds index -1 and moves on to playlist[0].
    /// </summary>
    public void PlayTrack(AudioClip clip, bool loop = false, float delay = .0f, float volume = -1.0f)
    {
        if (delay >= 0)
        {
            try
            {
                if (volume > -1.0f) 
                { 
                    this.volume = volume; 
                }

                if (_mainSoundPlayer.isPlaying) 
                { 
                    StopPlaying(); 
                }

                _currentTrack = new Track("Unnamed", clip, loop);
                _mainSoundPlayer.clip = clip;
                _mainSoundPlayer.loop = loop;
                _mainSoundPlayer.volume = this.volume;
                _mainSoundPlayer.PlayDelayed(delay);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

        }
        else
        {
            throw new SoundControllerException("Delay can't be above zero!");
        }
    }
    
    public void PlayTrack(string clipName, float delay = .0f, float volume = -1.0f)
    {
        if (delay >= 0)
        {
            try
            {
                if (volume > -1.0f)
                {
                    this.volume = volume;
                }
                if (_mainSoundPlayer.isPlaying)
                {
                    StopPlaying();
                }
                // Takes the first track with this clipName; if none matches, _currentTrack becomes
                // null after the old sound has already been stopped, and the exception below is
                // only logged.
                _currentTrack = playlist.Find(track => track.clipName == clipName);
                if (_currentTrack != null)
                {
               
                    _mainSoundPlayer.clip = _currentTrack.clip;
                    _mainSoundPlayer.loop = _currentTrack.clipLoop;
                    _mainSoundPlayer.volume = this.volume;
                    _mainSoundPlayer.PlayDelayed(delay);
                }
                else
                {
                    throw new SoundControllerException("Could not find track with name: " + clipName);
                }
            }
            catch(Exception e)
            {
                Debug.Log(e.ToString());
            }
            
        }
        else
        {
            throw new SoundControllerException("Delay or volume can't be above zero!");
        }
        
    }

    public void PlayTrack(Track track, float delay = .0f, float volume = -1.0f)
    {
        if (delay >= 0)
        {
            try
            {
                if (volume > -1.0f)
                {
                    this.volume = volume;
                }
                Debug.Log("Trying to play track " + track.clipName);
                // A missing clip is only logged, so the AudioSource still gets a null clip and
                // playback goes on.
                if (!track.clip)
                {
                    Debug.Log("Track have no clip");
                }
                if (_mainSoundPlayer.isPlaying)
                {
                    StopPlaying();
                }
                Debug.Log("1");
                _currentTrack = track;
                Debug.Log("2");
                if (string.IsNullOrEmpty(_currentTrack.clipName))
                {
                    // Renames the caller's track object itself, because _currentTrack refers to
                    // the same instance.
                    _currentTrack.clipName = "Unnamed";
                }
                Debug.Log("3");
                _mainSoundPlayer.clip = _currentTrack.clip;
                Debug.Log("4");
                _mainSoundPlayer.loop = _currentTrack.clipLoop;
                Debug.Log("5");
                _mainSoundPlayer.volume = this.volume;
                Debug.Log("6");
                _mainSoundPlayer.PlayDelayed(delay);
                Debug.Log("7");
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            throw new SoundControllerException("Delay or volume can't be above zero!");
        }
        
    }

    #endregion Play Functions

    #region Do Delayed

    /// <summary>
    /// Waits delay seconds and then calls action with parameter, logging its exceptions; a delay of
    /// zero or less throws instead, and the action never runs.
    /// </summary>
    private System.Collections.IEnumerator DoDelayed<T>(Action<T> action, float delay, T parameter)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
            try
            {
                action(parameter);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            throw new SoundControllerException("Delay can't be ab zero!");
        }
    }

    private System.Collections.IEnumerator DoDelayed(Action action, float delay)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
            try
            {
                action();
            }
            catch(Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            throw new SoundControllerException("Delay can't be ab zero!");
        }

    }

    #endregion Do Delayed

    #region Volume
    public void SetVolume(float volume)
    {
        this.volume = volume;
    }

    /// <summary>
    /// With delay 0, DoDelayed throws and the volume is left unchanged.
    /// </summary>
    public void SetVolumeDelayed(float volume,float delay)
    {
        StartCoroutine(DoDelayed(this.SetVolume,delay,volume));
    }

    #endregion Volume

    #region Stop and Pause

    public void StopPlaying()
    {
        _mainSoundPlayer.Stop();
    }

    public void StopPlaying(float delay)
    {
        StartCoroutine(DoDelayed(this.StopPlaying,delay));
    }

    public void Pause()
    {
        _mainSoundPlayer.Pause();
    }

    public void Pause(float delay)
    {
        StartCoroutine(DoDelayed(this.Pause,delay));
    }

    public void UnPause()
    {
        _mainSoundPlayer.UnPause();
    }

    public void UnPause(float delay)
    {
        StartCoroutine(DoDelayed(this.UnPause,delay));
    }
    #endregion Stop and Pause

    #region Playlist

    public void AddTrackToPlaylist(Track track)
    {
        playlist.Add(track);
    }

    public void RemoveTrackFromPlaylist(Track track)
    {
        // Refuses to remove the track whose clip is loaded in the AudioSource, even when it is
        // paused or stopped.
        if(_mainSoundPlayer.clip != track.clip)
        {
            playlist.Remove(track);
        }
        else
        {
            throw new SoundControllerException("This track is playing now");
        }
    }

    /// <summary>
    /// Does nothing with fewer than two tracks; otherwise steps forward and wraps, e.g. with 3
    /// tracks the index goes 2 to 0.
    /// </summary>
    public void PlayNextTrack()
    {

        if (playlist.Count > 1)
        {
            int index = playlist.IndexOf(_currentTrack);
            if (index < playlist.Count-1)
            {
                index++;
                 
                PlayTrack(playlist[index]);
            }
            else
            {
                index = 0;
                PlayTrack(playlist[index]);
            }
        }

    }

    /// <summary>
    /// Does not wrap: at index 0, or when the current track is not in playlist, it does nothing.
    /// </summary>
    public void PlayPreviousTrack()
    {

        if (playlist.Count > 1)
        {
            int index = playlist.IndexOf(_currentTrack);
            if (index-1 >= 0)
            {
                index--;
                PlayTrack(playlist[index]);
            }
        }

    }

    #endregion Playlist

    #region Loops

    /// <summary>
    /// Plays the named track, waits until it stops, then fades in the first track with clipLoop
    /// set.
    /// </summary>
    public void PlayWithNextLoop(string trackName)
    {
        if (playlist.Count > 1)
        {
            StartCoroutine(WaitAndPlayLoop(trackName));
        }
    }

    public void PlayFromLowVolume(string trackName)
    {
        StartCoroutine(VolumeUp(trackName));
    }


    /// <summary>
    /// Raises volume from 0 by deltaTime per step up to the volume property, so it takes about one
    /// second per unit, e.g. 0.5 takes roughly half a second.
    /// </summary>
    System.Collections.IEnumerator VolumeUp(string trackName)
    {
        PlayTrack(trackName);
        _mainSoundPlayer.volume = 0.0f;
        while (_mainSoundPlayer.volume < volume)
        {
            _mainSoundPlayer.volume += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        _mainSoundPlayer.volume = volume;
    }

    System.Collections.IEnumerator WaitAndPlayLoop(string trackName)
    {
        PlayTrack(trackName);
        // isPlaying also turns false on pause or stop, so either one starts the loop track early.
        while (_mainSoundPlayer.isPlaying)
        {
            yield return null;
        }
        Track loop = playlist.Find(tck => tck.clipLoop == true);
        if (loop != null)
        {
            PlayFromLowVolume(loop.clipName);
        }

    }

    #endregion Loops

    #region Play All

    public void PlayAllFromPlaylist()
    {
        StartCoroutine(PlayAll());
    }

    public void PlayAllWithReverceSort()
    {
        if (playlist.Count > 0)
        {
            try
            {

                // Builds a reversed copy and replaces playlist with it, so the reversed order
                // stays in place after playback.
                List<Track> reverceTracks = new List<Track>();
                for (int i = playlist.Count - 1; i >= 0; i--)
                {
                    reverceTracks.Add(playlist[i]);
                }
                playlist = reverceTracks;
                StartCoroutine(PlayAll());
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            throw new SoundControllerException("Playlist is empty");
        }
    }

    System.Collections.IEnumerator PlayAll()
    {

        // An empty playlist is first filled from Resources; if the folder is also empty,
        // playlist[0] below throws.
        if (playlist.Count < 1)
        {
            LoadTracks();
        }
        yield return null;
        int currentIndex = 0;
        PlayTrack(playlist[currentIndex]);
        // Never ends on its own; each wait lasts the length of the clip playing at that moment,
        // then the next track starts.
        while (true)
        {
            yield return new WaitForSeconds(_currentTrack.clip.length);
            PlayNextTrack();
        }
    }

    #endregion Play All

    #region UtilityFunctions

    public Track GetCurrentTrack()
    {
        if (_currentTrack != null)
        {
            return _currentTrack;
        }
        else
        {
            return null;
        }
    }

    #endregion UtilityFunctions

    #region Unity Build-in
    /// <summary>
    /// Runs in the editor when the component is added or reset, and turns off playOnAwake so sound
    /// starts only through PlayTrack.
    /// </summary>
    void Reset()
    {
        _mainSoundPlayer = GetComponent<AudioSource>();
        _mainSoundPlayer.playOnAwake = false;
    }

    void OnValidate()
    {
        if (_mainSoundPlayer == null)
        {
            _mainSoundPlayer = GetComponent<AudioSource>();
        }
    }

    public void Init(string name)
    {
        controllerName = name;
        SoundManager.instance.AddController(this);
    }

    void Start()
    {
        // Registration and autoplay happen only when this instance is a Bolt client.
        if(BoltNetwork.isClient)
        {
            try
            {
                if (!string.IsNullOrEmpty(controllerName))
                {
                    if (!SoundManager.instance.Exists(this))
                    {
                        Init(controllerName);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (playAutomaticaly)
                {
                    PlayTrack(playlist[0]);
                }
            }
        }
       
    }

    void Awake()
    {
        if (!_mainSoundPlayer)
        {
            _mainSoundPlayer = GetComponent<AudioSource>();
        }
        
    }
    #endregion Unity Build-in

    #region Load Functions

    public void LoadTracks()
    {
        // Clears the old list, then replaces it with every Track found under the folder;
        // CheckTracks calls Init on each.
        playlist.Clear();
        playlist = Resources.LoadAll<Track>("Tracks/" + loadFolder).ToList();
        CheckTracks();
    }

    private void CheckTracks()
    {
        foreach (Track track in playlist)
        {
            track.Init();
        }
        Debug.Log("Sound Controller with name " + controllerName + " is checked. " + "Loaded " + playlist.Count + " tracks.");
    }
    #endregion Load Functions
}
