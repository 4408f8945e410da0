/*
 * Hides this object and its children at start when the current level's animation type is Normal;
 * otherwise it stays active.
 */
using UnityEngine;

public class DecorateClose : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		LevelManager m_LevelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		if(m_LevelManager != null)
		{
			LevelData levelData = m_LevelManager.LevelData;
			if(levelData.animType == LevelData.AnimType.Normal)
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
