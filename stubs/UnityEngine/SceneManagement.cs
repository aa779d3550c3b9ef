// Stand-in for Unity's UnityEngine.SceneManagement: the scripts import the namespace; scenes are
// loaded through Application.LoadLevel, which asks the host.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManager { }
}
