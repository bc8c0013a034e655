// Stand-in for UnityEngine.SceneManagement: LoadScene builds the named scene from the table the host
// registers (Engine.RegisterScene), at the end of the current frame, or at once outside a frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Runtime.RequestScene(sceneName);
        }
    }
}
