/*
 * Loads audio clips by path into a dictionary keyed by clip ID, returns clips by ID, and unloads
 * some or all of them. The loads return IEnumerator and are meant to run as coroutines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace SELBETO
{
    public interface IAudioLoader
    {

        /// <summary>
        /// 加载的音频
        /// </summary>
        /// <value>The audio source.</value>
        Dictionary<string, AudioClip> DicAudioClips
        {
            get;
            set;
        }
		IEnumerator LoadAsynFest (string _path);
        IEnumerator LoadAsynAudios(params string[] _pathIDs);

        void ClearAll();

        void UnloadAudios(params string[] _pathID);


        AudioClip GetAudioClip(string _clipID);

    }

}
