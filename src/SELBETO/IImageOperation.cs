/*
 * Coroutine image loads by path, with a progress callback and a callback giving a Sprite or a
 * Texture.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SELBETO
{
	public interface IImageOperation
	{
		IEnumerator LoadAsynSprite (string _path,
			Action<float> _p, 
			Action<Sprite> _c);

		IEnumerator LoadAsynTexture (string _path,
			Action<float> _p, 
			Action<Texture> _c);
	}
}
