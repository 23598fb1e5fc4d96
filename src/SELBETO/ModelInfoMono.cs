/*
 * Attaches a string ID to a GameObject through a non-serialized property.
 */
using UnityEngine;

namespace SELBETO
{
	public class ModelInfoMono : MonoBehaviour
	{
		public string ID { get; set; }


		public ModelInfoMono() { }
	}

}
