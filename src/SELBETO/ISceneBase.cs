/*
 * Scene contract with a controller, a progress callback, init, a coroutine open, unload and a
 * per-frame update.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SELBETO
{
	public interface ISceneBase
	{
		ISceneController SceneController{ get; set; }

		Action<float>  OnProgress { get; set;}

		void InitScene();

        IEnumerator OpenScene();

		void UnloadScene();

		void OnUpdate();



	}
}
