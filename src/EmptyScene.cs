using UnityEngine;

/// <summary>
/// Script of the "Empty" transit scene: once the old scene is gone, it loads the scene that
/// GameManger names.
/// </summary>
public class EmptyScene : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel(SingletonDontDestoryUnity<GameManger>.Instance.LoadSceneName);
    }
}
