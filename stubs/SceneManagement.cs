// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): a load takes effect at the end of
// the frame, when Host builds the scene through the builder the host registered.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		public static void LoadScene (int sceneBuildIndex) {
			Host._sceneToLoad = sceneBuildIndex;
		}

		public static Scene GetActiveScene () {
			return new Scene { buildIndex = Host._scene };
		}
	}
}
