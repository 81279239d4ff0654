using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name.
/// </summary>
public static class LoadingSceneManager
{
	public static void LoadScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
