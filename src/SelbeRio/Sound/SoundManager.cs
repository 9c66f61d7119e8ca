/*
 * Plays audio clips grouped into three named layers. Clips are registered with addSounds, turned
 * into a new AudibleSound by getSoundByName and started with Play. Each playing sound gets its own
 * AudioSource on an object kept across scene loads and is listed in its layer's playing list,
 * which Volume and StopAll walk. Stop removes the sound from that list and destroys its object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelbeRio.Sound
{
    /// <summary>
    /// Plays clips on the layers BACKGROUND, SFX and VOICE, each with its own volume.
    /// </summary>
    public class SoundManager
    {
        private static SoundManager instance;

        private readonly SoundLayer[] layers = { new SoundLayer("BACKGROUND"), new SoundLayer("SFX"), new SoundLayer("VOICE") };

        public static SoundManager getInstance()
        {
            if (instance == null)
                instance = new SoundManager();

            return instance;
        }

        public SoundLayer getLayerByName(string name)
        {
            // First throws InvalidOperationException for any name other than the exact,
            // case-sensitive "BACKGROUND", "SFX" or "VOICE".
            return layers.First(layer => layer.name == name);
        }

        public void addSounds(AudioClip[] clips, SoundLayer layer)
        {
            // Duplicate clips are kept, and getSoundByName returns the first one that matches.
            layer.clips.AddRange(clips);
        }

        public AudibleSound Play(AudibleSound sound)
        {
            sound.Play();
            return sound;
        }

        public void StopAll()
        {
            foreach (var layer in layers)
                foreach (var sound in layer.playing.ToArray())
                    sound.Stop();
        }
    }

    public class SoundLayer
    {
        public readonly string name;
        internal readonly List<AudioClip> clips = new List<AudioClip>();
        internal readonly List<AudibleSound> playing = new List<AudibleSound>();
        private float volume = 1;

        public SoundLayer(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Applies to the layer's playing sounds too.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                foreach (var sound in playing)
                    sound.source.volume = value;
            }
        }

        /// <summary>
        /// Fails for a name the layer does not hold.
        /// </summary>
        public AudibleSound getSoundByName(string name)
        {
            // Each call makes a new AudibleSound, so playing the same name twice gives two
            // independent sources.
            return new AudibleSound(clips.First(clip => clip.name == name), this);
        }
    }

    /// <summary>
    /// A clip of a layer, played through its own AudioSource, kept across scenes until stopped.
    /// </summary>
    public class AudibleSound
    {
        private readonly AudioClip clip;
        private readonly SoundLayer layer;
        internal AudioSource source;

        internal AudibleSound(AudioClip clip, SoundLayer layer)
        {
            this.clip = clip;
            this.layer = layer;
        }

        internal void Play()
        {
            var holder = new GameObject("Sound " + clip.name);
            Object.DontDestroyOnLoad(holder);
            source = holder.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = layer.Volume;
            layer.playing.Add(this);
            source.Play();
        }

        public void Stop()
        {
            // A sound that was stopped already, or never played, is not in the list. Stop then
            // returns before touching source.
            if (!layer.playing.Remove(this))
                return;

            source.Stop();
            Object.Destroy(source.gameObject);
        }
    }
}
