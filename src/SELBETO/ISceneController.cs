/*
 * Loads a scene by ID and unloads the current one.
 */
namespace SELBETO
{
	public interface ISceneController
	{
		void LoadScene (string _sceneID);

		void UnLoadScene ();
	}
}
