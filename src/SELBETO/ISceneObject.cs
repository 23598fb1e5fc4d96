/*
 * Scene object with a settable ID, its GameObject, and a Regist hook.
 */
using UnityEngine;

namespace SELBETO
{
	public interface ISceneObject
	{
		string ObjectID { get; set; }

		GameObject GetGameObject ();

		void Regist ();
	}
}
