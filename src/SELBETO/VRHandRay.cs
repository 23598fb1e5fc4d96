using UnityEngine;

namespace SELBETO
{
	public class VRHandRay : MonoBehaviour {
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
