/*
 * Four serializable animation phases, numbered 0 to 3.
 */
namespace SELBETO
{

	[System.SerializableAttribute]
	public enum CSFHIAnimableState
	{
		appearing = 0,
		appeared = 1,
		disappearing = 2,
		disappeared = 3,
	}
}
