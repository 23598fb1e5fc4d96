using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 音频管理器：音频由 AudioLoader 提供，在本物体的 AudioSource 上播放
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>, IAudioManager
    {
        private IAudioLoader audioLoader;
        /// <summary>
        /// Resources folder searched when the loader does not hold a clip (set by Initial).
        /// </summary>
        private string resourcePath = string.Empty;
        private float bgMusicVolume = 1f;
        private float soundVolume = 1f;

        private AudioSource bgMusicSource;
        private string bgMusicID;
        /// <summary>
        /// Sound sources and the clip ID each one last played.
        /// </summary>
        private readonly List<AudioSource> soundSources = new List<AudioSource>();
        private readonly Dictionary<AudioSource, string> dicSourceClipID = new Dictionary<AudioSource, string>();

        public IAudioLoader AudioLoader
        {
            get { return audioLoader; }
            set { audioLoader = value; }
        }

        public override void OnCreate()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Prepares _count sound sources and reads clips missing from the loader under the
        /// Resources folder _path.
        /// </summary>
        public void Initial(string _path, int _count)
        {
            resourcePath = string.IsNullOrEmpty(_path) ? string.Empty : _path.TrimEnd('/') + "/";
            for (int i = soundSources.Count; i < _count; i++)
            {
                CreateSoundSource();
            }
        }

        /// <summary>
        /// Starts loading the clip groups through the loader; clips can be played once loaded.
        /// </summary>
        public void PreloadAudioClip(string[] _clipIDs)
        {
            if (audioLoader == null || _clipIDs == null)
            {
                return;
            }
            StartCoroutine(audioLoader.LoadAsynAudios(_clipIDs));
        }

        public void Clear()
        {
            StopAllCoroutines();
            if (bgMusicSource != null)
            {
                bgMusicSource.Stop();
            }
            foreach (AudioSource _source in soundSources)
            {
                _source.Stop();
            }
            dicSourceClipID.Clear();
            bgMusicID = null;
            if (audioLoader != null)
            {
                audioLoader.ClearAll();
            }
        }

        public void SetBGMusicVolume(float volume)
        {
            bgMusicVolume = Mathf.Clamp(volume, 0f, 1f);
            if (bgMusicSource != null)
            {
                bgMusicSource.volume = bgMusicVolume;
            }
        }

        public void SetSoundVolume(float volume)
        {
            soundVolume = Mathf.Clamp(volume, 0f, 1f);
            foreach (AudioSource _source in soundSources)
            {
                _source.volume = soundVolume;
            }
        }

        public void PlayBGMusic(string _clipID, bool loop = true)
        {
            AudioClip _clip = GetAudioClip(_clipID);
            if (_clip == null)
            {
                Debug.LogWarning("背景音乐不存在：" + _clipID);
                return;
            }
            if (bgMusicSource == null)
            {
                bgMusicSource = gameObject.AddComponent<AudioSource>();
                bgMusicSource.playOnAwake = false;
            }
            bgMusicSource.Stop();
            bgMusicSource.clip = _clip;
            bgMusicSource.loop = loop;
            bgMusicSource.volume = bgMusicVolume;
            bgMusicSource.Play();
            bgMusicID = _clipID;
        }

        /// <summary>
        /// Plays the clip once on a free source (a new one when all are busy). _action runs when the
        /// clip's length has passed. Null when there is no such clip.
        /// </summary>
        public AudioSource PlaySound(string _clipID, Action action = null)
        {
            AudioClip _clip = GetAudioClip(_clipID);
            if (_clip == null)
            {
                Debug.LogWarning("音频不存在：" + _clipID);
                return null;
            }
            AudioSource _source = GetFreeSource();
            _source.clip = _clip;
            _source.loop = false;
            _source.volume = soundVolume;
            _source.Play();
            dicSourceClipID[_source] = _clipID;
            if (action != null)
            {
                StartCoroutine(WaitPlayEnd(_source, _clip, action));
            }
            return _source;
        }

        public void StopAudio(string _clipID)
        {
            if (bgMusicSource != null && bgMusicID == _clipID)
            {
                bgMusicSource.Stop();
            }
            AudioSource _source = GetUsingAudioSource(_clipID);
            while (_source != null)
            {
                _source.Stop();
                dicSourceClipID.Remove(_source);
                _source = GetUsingAudioSource(_clipID);
            }
        }

        /// <summary>
        /// The loader's clip, else one from the Resources folder given to Initial.
        /// </summary>
        public AudioClip GetAudioClip(string _clipID)
        {
            if (string.IsNullOrEmpty(_clipID))
            {
                return null;
            }
            AudioClip _clip = audioLoader != null ? audioLoader.GetAudioClip(_clipID) : null;
            if (_clip == null)
            {
                _clip = Resources.Load<AudioClip>(resourcePath + _clipID);
            }
            return _clip;
        }

        /// <summary>
        /// The sound source that is playing _audioClip (a clip ID), or null.
        /// </summary>
        public AudioSource GetUsingAudioSource(string _audioClip)
        {
            foreach (KeyValuePair<AudioSource, string> _item in dicSourceClipID)
            {
                if (_item.Value == _audioClip && _item.Key != null && _item.Key.isPlaying)
                {
                    return _item.Key;
                }
            }
            return null;
        }

        private AudioSource GetFreeSource()
        {
            foreach (AudioSource _source in soundSources)
            {
                if (!_source.isPlaying)
                {
                    return _source;
                }
            }
            return CreateSoundSource();
        }

        private AudioSource CreateSoundSource()
        {
            AudioSource _source = gameObject.AddComponent<AudioSource>();
            _source.playOnAwake = false;
            _source.volume = soundVolume;
            soundSources.Add(_source);
            return _source;
        }

        private IEnumerator WaitPlayEnd(AudioSource _source, AudioClip _clip, Action _action)
        {
            yield return new WaitForSeconds(_clip.length);
            // Another clip started on the same source means this one was cut short.
            if (_source != null && _source.clip == _clip)
            {
                _action();
            }
        }
    }
}
