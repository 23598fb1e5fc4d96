/*
 * Plays background music and sounds from clips supplied by its AudioLoader, with a separate volume
 * for each. PlaySound returns the AudioSource it used and takes an optional action.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    public interface IAudioManager
    {

        IAudioLoader AudioLoader { get; set; }

        void Clear();

        void SetBGMusicVolume(float volume);

        void SetSoundVolume (float volume);


        void PlayBGMusic(string _clipID,bool loop = true);

        AudioSource PlaySound(string _clipID ,Action action = null);
		void StopAudio(string _clipID);
        AudioClip GetAudioClip(string _clipID);

        AudioSource GetUsingAudioSource(string _audioClip);
    }
}
