using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brivetia.Managers
{
    // Class that holds all the info about a music clip
    [Serializable]
    public class MusicDescriptor
    {
        [Tooltip("Note: Id and Clips is used to compare two MusicDescriptors")]
        public int id;
        public AudioClip[] clips;

        // Load the clip from a path instead of using it in editor - for android, we can load if there isn't enough memory
        public bool findByPath;
        public string[] clipsPath;

        public MusicLoopMode loopMode;
        public int initialIndex;

        [Tooltip("The index of the playing audio clip. Should not be changed from inspector, but is here for easy debugging sake.")]
        public int currentIndex;

        /// <summary>
        /// Same music means same id, same findByPath, and the same list that findByPath selects.
        /// Paths compare by string and clips by object. Loop mode and indexes are ignored, so
        /// PlayMusic leaves a matching descriptor playing.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Make sure to compare ids as well. 
            // Having the same clips doesn't always mean it's the same music - this is for BE part 2 remakes

            if (!(obj is MusicDescriptor))
                return false;

            MusicDescriptor other = obj as MusicDescriptor;

            if (other.id != id || other.findByPath != findByPath)
                return false;

            if (findByPath)
            {
                if (other.clipsPath.Length != clipsPath.Length)
                    return false;

                for (int i = 0; i < clipsPath.Length; i++)
                {
                    if (clipsPath[i] != other.clipsPath[i])
                        return false;
                }
            }
            else
            {
                if (other.clips.Length != clips.Length)
                    return false;

                for (int i = 0; i < clips.Length; i++)
                {
                    if (clips[i] != other.clips[i])
                        return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Both arrays must be non-null because each is cloned. The copy is shallow, so the clips
        /// themselves are shared.
        /// </summary>
        public MusicDescriptor Clone()
        {
            return new MusicDescriptor
            {
                id = this.id,
                clips = (AudioClip[])clips.Clone(),
                clipsPath = (String[])clipsPath.Clone(),
                findByPath = this.findByPath,
                loopMode = this.loopMode,
                initialIndex = this.initialIndex,
                currentIndex = this.currentIndex,
            };
        }
    }

    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// One pooled AudioSource. A null musicInfo marks a sound effect and a set one marks music.
        /// localVolume is the caller's volume before global scaling, which lets UpdateVolume
        /// rescale it.
        /// </summary>
        [Serializable]
        private class AudioChannel
        {
            public AudioSource audioSource;
            public Transform transform;

            // Whether this channel is being used
            public bool inUse;

            public AudioStopMode stopMode;

            public MusicDescriptor musicInfo;
            public float localVolume;

            // Only used to specify what channel we are using
            public Int64 referenceNo;
        }

        /// <summary>
        /// Sound effects and music share these channels, so a play with none free returns -1.
        /// </summary>
        public const int CHANNEL_COUNT = 16;

        [NonSerialized]
        protected static AudioManager _instance;

        [SerializeField]
        private float _globalVolumeSfx = 1.0f;

        [SerializeField]
        private float _globalVolumeMusic = 1.0f;

        private int _inUseCount = 0;

        public bool dontPlayWhenMute;

        /// <summary>
        /// Created on first access. AddComponent runs Awake, which builds the channels and keeps
        /// the object across scene loads.
        /// </summary>
        public static AudioManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Load
                    _instance = new GameObject("Audio Manager").AddComponent<AudioManager>();
                }
                return _instance;
            }
        }

        public static AudioManager Instance
        {
            get { return instance; }
        }

        public float globalVolumeSfx
        {
            get { return _globalVolumeSfx; }
            set
            {
                _globalVolumeSfx = value;
                // Rescales every channel in use at once.
                UpdateVolume();
            }
        }

        public float globalVolumeMusic
        {
            get { return _globalVolumeMusic; }
            set
            {
                _globalVolumeMusic = value;
                UpdateVolume();
            }
        }

        public int inUseCount
        {
            get { return _inUseCount; }
        }
        /// <summary>
        /// Incremented everytime we play a sound. There is no way to get a reference if a sound
        /// we query by index - we don't know when that index will be sound (We won't even know
        /// when the sound finished playing). The idea is to identify sounds by a unique ID.
        /// </summary>
        private Int64 currentReferenceNo = 0;

        [NonSerialized]
        private AudioChannel[] audioChannels;




        protected virtual void Awake()
        {
            DontDestroyOnLoad(gameObject);

            // Initialize audio channels
            // Create audio sources for each channel
            audioChannels = new AudioChannel[CHANNEL_COUNT];
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                // Create the actual audio source
                GameObject newSource = new GameObject("Audio Source");
                AudioSource source = newSource.AddComponent<AudioSource>();
                AudioChannel newChannel = new AudioChannel()
                {
                    audioSource = source,
                    transform = newSource.transform
                };

                audioChannels[i] = newChannel;
                // Parented under the manager so the sources survive scene loads with it.
                newChannel.transform.parent = transform;
            }

            // Handle scene change callbacks so we can kill any audio that we defined
            SceneManager.OnBeforeScreenChangeByName += (from, to) =>
            {
                for (int i = 0; i < CHANNEL_COUNT; ++i)
                {
                    AudioChannel channel = audioChannels[i];
                    if (channel.inUse)
                    {
                        // StopOnDifferentScene keeps a channel when a scene reloads onto itself
                        // (from equals to).
                        if (channel.stopMode == AudioStopMode.StopOnAnyScene || (channel.stopMode == AudioStopMode.StopOnDifferentScene && from != to))
                        {
                            StopChannel(channel);
                        }
                    }
                }
            };


            // The same rule applies to changes made by scene index.
            SceneManager.OnBeforeScreenChangeByIndex += (from, to) =>
            {
                for (int i = 0; i < CHANNEL_COUNT; ++i)
                {
                    AudioChannel channel = audioChannels[i];
                    if (channel.inUse)
                    {
                        if (channel.stopMode == AudioStopMode.StopOnAnyScene || (channel.stopMode == AudioStopMode.StopOnDifferentScene && from != to))
                        {
                            StopChannel(channel);
                        }
                    }
                }
            };
        }


        public void StopAllMusic()
        {
            for (int i = 0; i < CHANNEL_COUNT; ++i)
            {
                AudioChannel channel = audioChannels[i];
                // Only music is stopped here; sound effects keep playing.
                if (channel.inUse && channel.musicInfo != null)
                {
                    StopChannel(channel);
                }
            }
        }

        /// <summary>
        /// Callers check inUse first, since the count drops on every call.
        /// </summary>
        private void StopChannel(AudioChannel channel)
        {
            channel.audioSource.Stop();
            channel.musicInfo = null;
            channel.audioSource.clip = null;
            channel.inUse = false;
            _inUseCount--;
        }


        protected virtual void Update()
        {
            // For each audio source, check if it's finished playing
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                AudioChannel channel = audioChannels[i];
                // A channel in use that has stopped playing has reached the end of its clip. Music
                // never sets loop, so this is how it moves on. A looping sound effect keeps
                // playing and is only freed by StopAudio or a scene change.
                if (channel.inUse && !channel.audioSource.isPlaying)
                {
                    // Set as unused
                    if (channel.musicInfo == null)
                    {
                        channel.inUse = false;
                        channel.musicInfo = null;
                        _inUseCount--;
                    }
                    else
                    {
                        bool autoStop = true;
                        if (channel.musicInfo.findByPath)
                        {
                            // With findByPath, each clip is loaded only when its turn comes.
                            if (channel.musicInfo.currentIndex < channel.musicInfo.clipsPath.Length - 1)
                            {
                                // The index is incremented before it is read. With two clips, the
                                // end of clip 0 plays clip 1 and leaves currentIndex at 1.
                                channel.audioSource.clip = Resources.Load<AudioClip>(channel.musicInfo.clipsPath[++channel.musicInfo.currentIndex]);
                                channel.audioSource.Play();
                                autoStop = false;
                            }
                        }
                        else
                        {
                            if (channel.musicInfo.currentIndex < channel.musicInfo.clips.Length - 1)
                            {
                                channel.audioSource.clip = channel.musicInfo.clips[++channel.musicInfo.currentIndex];
                                channel.audioSource.Play();
                                autoStop = false;
                            }
                        }

                        if (autoStop)
                        {
                            switch (channel.musicInfo.loopMode)
                            {
                                case (MusicLoopMode.NoLoop):

                                    channel.inUse = false;
                                    channel.musicInfo = null;
                                    _inUseCount--;
                                    break;

                                // Repeat last clip. Used when a music has 2 clips only
                                // first clip is like an intro and the second clip loops
                                case (MusicLoopMode.LoopLastClip):
                                    // The source still holds the last clip, so Play repeats it.
                                    channel.audioSource.Play();
                                    break;

                                case (MusicLoopMode.LoopAll):
                                    // The index goes back to 0, not to initialIndex.
                                    channel.musicInfo.currentIndex = 0;
                                    if (channel.musicInfo.findByPath)
                                    {
                                        channel.audioSource.clip = Resources.Load<AudioClip>(channel.musicInfo.clipsPath[0]);
                                    }
                                    else
                                    {
                                        channel.audioSource.clip = channel.musicInfo.clips[0];
                                    }
                                    channel.audioSource.Play();
                                    break;
                            }
                        }
                    }

                }
            }
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Stops the audio.
        /// </summary>
        /// <param name="referenceNo">Reference no returned by PlayAudio.</param>
        public void StopAudio(Int64 referenceNo)
        {
            // An unknown number, or -1, does nothing.
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                AudioChannel channel = audioChannels[i];
                if (channel.inUse && channel.referenceNo == referenceNo)
                {
                    StopChannel(channel);
                    return;
                }
            }
        }


        /// <summary>
        /// Play a sound effect. Returns a unique number that can be used in StopAudio to stop a particular sound sound
        /// effect instance.
        /// </summary>
        /// <param name="audioClip">Audio clip</param>
        /// <param name="loop">Loop</param>
        /// <param name="volume">Volume</param>
        /// <param name="position">Position</param>
        /// <returns></returns>
        public Int64 PlaySoundEffect(AudioClip audioClip, bool loop = false, float volume = 1, Vector3 position = default(Vector3), AudioStopMode stopMode = AudioStopMode.StopOnAnyScene, float pitch = 1, float time = 0.0f)
        {
            // -1 also means nothing played. Muted effects never take a channel.
            if (audioClip == null || _globalVolumeSfx == 0)
            {
                // Don't play anything
                return -1;
            }

            AudioChannel channel = GetFreeChannel();

            // No audio channels play, don't play anything
            if (channel == null)
            {
                Debug.LogWarning("All sound channels are in use!");
                return -1;
            }

            // The number returned is the value before the increment, so the first play returns 0.
            channel.referenceNo = currentReferenceNo;
            channel.localVolume = volume;

            channel.audioSource.clip = audioClip;
            channel.audioSource.volume = volume * _globalVolumeSfx;
            channel.audioSource.pitch = pitch;
            channel.audioSource.loop = loop;
            channel.audioSource.time = time;
            channel.transform.position = position;
            channel.stopMode = stopMode;

            channel.audioSource.Play();
            channel.inUse = true;
            channel.musicInfo = null; // Audio clip means it's an sfx

            _inUseCount++;
            return currentReferenceNo++;
        }



        private AudioChannel GetFreeChannel()
        {
            // Takes the lowest free index.
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                AudioChannel channel = audioChannels[i];
                if (!channel.inUse)
                {
                    return channel;
                }
            }

            // No channels free
            return null;
        }


        public void UpdateVolume()
        {
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                AudioChannel channel = audioChannels[i];
                // Set new volume
                if (channel.inUse)
                {
                    // Worked example: a localVolume of 0.5 with a music volume of 0.8 gives 0.4.
                    channel.audioSource.volume = channel.localVolume * ((channel.musicInfo == null)
                        // Sound effect
                        ? _globalVolumeSfx
                        // Music
                        : _globalVolumeMusic);
                }
            }
        }

        public Int64 PlayMusic(MusicDescriptor musicDescriptor,
            float volume = 1,
            AudioStopMode stopMode = AudioStopMode.StopOnDifferentScene,
            bool stopAllOtherMusic = true,
            Vector3 position = default(Vector3),
            float pitch = 1,
            float time = 0.0f)
        {
            if (musicDescriptor == null)
                return -1;

            // Unless dontPlayWhenMute is set, music starts at zero volume and becomes audible when
            // the volume is raised.
            if (_globalVolumeMusic == 0 && dontPlayWhenMute)
                return -1;

            if (musicDescriptor.findByPath)
            {
                if (musicDescriptor.clipsPath == null || musicDescriptor.clipsPath.Length < 1)
                    return -1;
            }
            else
            {
                if (musicDescriptor.clips == null || musicDescriptor.clips.Length < 1)
                    return -1;
            }

            AudioChannel channel = null;
            bool sameMusic = false;

            // One pass stops other music and picks a free channel. inUse is read after the stop,
            // so a channel freed here can be reused.
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                AudioChannel c = audioChannels[i];
                if (c.musicInfo != null)
                {
                    if (c.musicInfo.Equals(musicDescriptor))
                    {
                        sameMusic = true;
                        continue; // don't stop this, we want to keep playing
                    }
                    else
                    {
                        if (stopAllOtherMusic)
                        {
                            // Stop music
                            StopChannel(c);
                        }
                    }
                }

                if (channel == null && !c.inUse)
                {
                    channel = c;
                }
            }

            // Matching music already playing goes on without a restart, and -1 is returned.
            if (sameMusic)
                return -1;

            // No audio channels play, don't play anything
            if (channel == null)
            {
                Debug.LogWarning("All sound channels are in use!");
                return -1;
            }

            // initialIndex must be inside the chosen list.
            musicDescriptor.currentIndex = musicDescriptor.initialIndex;

            channel.referenceNo = currentReferenceNo;
            channel.localVolume = volume;

            if (musicDescriptor.findByPath)
            {
                channel.audioSource.clip = Resources.Load<AudioClip>(musicDescriptor.clipsPath[musicDescriptor.currentIndex]);
            }
            else
            {
                channel.audioSource.clip = musicDescriptor.clips[musicDescriptor.currentIndex];
            }

            channel.audioSource.volume = volume * _globalVolumeMusic;
            channel.audioSource.pitch = pitch;

            // Always false for music
            channel.audioSource.loop = false;
            channel.audioSource.time = time;
            channel.transform.position = position;
            channel.stopMode = stopMode;

            channel.audioSource.Play();
            channel.inUse = true;
            // Set music info so that we don't kill output sounds
            channel.musicInfo = musicDescriptor;

            _inUseCount++;
            return currentReferenceNo++;
        }

        // Muting keeps the volume to go back to
        private bool _mutedMusic, _mutedSfx;
        /// <summary>
        /// These hold the level to restore on unmute. While muted, the Set methods write here
        /// instead.
        /// </summary>
        private float _unmutedVolumeMusic, _unmutedVolumeSfx;

        // Sources owned by callers, with the volume they were played at, kept at the effects volume
        private readonly Dictionary<AudioSource, float> ownedSources = new Dictionary<AudioSource, float>();

        // The music played through Playlist
        private MusicDescriptor playlistMusic;
        private bool _loopAll;

        /// <summary>
        /// Play a sound effect on a free channel (see PlaySoundEffect).
        /// </summary>
        public Int64 PlayAudioClip(AudioClip audioClip, float volume = 1, bool loop = false)
        {
            return PlaySoundEffect(audioClip, loop, volume);
        }

        /// <summary>
        /// Play an audio source that the caller owns at the effects volume, unless it is playing already.
        /// </summary>
        public void PlayAudioSource(AudioSource source, float volume, bool loop = false)
        {
            // When muted, the source is not recorded, so it is not rescaled on unmute.
            if (source == null || _globalVolumeSfx == 0)
                return;

            ownedSources[source] = volume;
            source.volume = volume * _globalVolumeSfx;
            source.loop = loop;
            // A source already playing only gets its new volume and loop, without a restart.
            if (!source.isPlaying)
            {
                source.Play();
            }
        }

        public void StopAudioSource(AudioSource source)
        {
            if (source == null)
                return;

            ownedSources.Remove(source);
            source.Stop();
        }

        public void MuteBGM(bool mute)
        {
            // A repeated mute returns here, so the stored volume is not overwritten with 0.
            if (mute == _mutedMusic)
                return;

            _mutedMusic = mute;
            if (mute)
            {
                _unmutedVolumeMusic = _globalVolumeMusic;
            }
            globalVolumeMusic = mute ? 0 : _unmutedVolumeMusic;
        }

        public void MuteSFX(bool mute)
        {
            if (mute == _mutedSfx)
                return;

            _mutedSfx = mute;
            if (mute)
            {
                _unmutedVolumeSfx = _globalVolumeSfx;
            }
            globalVolumeSfx = mute ? 0 : _unmutedVolumeSfx;
            // Owned sources are not channels, so UpdateVolume misses them.
            UpdateOwnedSourcesVolume();
        }

        public void SetBGVolume(float volume)
        {
            if (_mutedMusic)
            {
                _unmutedVolumeMusic = volume;
            }
            else
            {
                globalVolumeMusic = volume;
            }
        }

        public void SetSFXVolume(float volume)
        {
            if (_mutedSfx)
            {
                _unmutedVolumeSfx = volume;
            }
            else
            {
                globalVolumeSfx = volume;
            }
            UpdateOwnedSourcesVolume();
        }

        private void UpdateOwnedSourcesVolume()
        {
            foreach (KeyValuePair<AudioSource, float> source in ownedSources)
            {
                if (source.Key != null)
                {
                    source.Key.volume = source.Value * _globalVolumeSfx;
                }
            }
        }

        /// <summary>
        /// The clips of the music, played one after the other through PlayMusic. Setting it starts them
        /// (the same clips already playing go on).
        /// </summary>
        public AudioClip[] Playlist
        {
            set
            {
                // id is 0 and findByPath is false, so setting the same clips again matches the
                // playing music and it goes on.
                MusicDescriptor music = new MusicDescriptor
                {
                    clips = value,
                    loopMode = _loopAll ? MusicLoopMode.LoopAll : MusicLoopMode.LoopLastClip
                };
                // Only music that actually started replaces playlistMusic, so it keeps naming the
                // playing descriptor.
                if (PlayMusic(music) != -1)
                {
                    playlistMusic = music;
                }
            }
        }

        /// <summary>
        /// Whether the playlist starts over at its first clip after the last one; otherwise its last clip repeats.
        /// </summary>
        public bool LoopAll
        {
            set
            {
                _loopAll = value;
                if (playlistMusic != null)
                {
                    // Takes effect when the last clip next ends. Before any playlist, the value
                    // only applies to the next one.
                    playlistMusic.loopMode = value ? MusicLoopMode.LoopAll : MusicLoopMode.LoopLastClip;
                }
            }
        }
    }
}
