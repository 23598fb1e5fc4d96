using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; attaching it adds no behaviour.
/// </summary>
public class ThumbListTest:MonoBehaviour
{

	private void Awake()
	{
	}

	// Use this for initialization
	private void Start()
	{

	}
}
