/*
 * A MonoBehaviour whose Start and Update hooks have empty bodies.
 */
using SELBETO;
using UnityEngine;

public class ARTargetImageToolViewModel : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
