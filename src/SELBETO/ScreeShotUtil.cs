using UnityEngine;

namespace SELBETO
{
	/// <summary>
	/// Start and Update are empty, so this component adds no behaviour to its object.
	/// </summary>
	public class ScreeShotUtil : MonoBehaviour {
 
	
		// Use this for initialization
		void Start () {
		}
	
		// Update is called once per frame
		void Update () {
		}
	}
}
