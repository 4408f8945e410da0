/*
 * Sets up the UI and the manager objects a scene needs when it starts. Awake creates a UI root
 * only when no GameInUIManager instance exists yet. It then instantiates the GameScripts prefab
 * and makes sure this object has a ViewManager and an InfraredManager. OnDestroy removes only the
 * UI root this component created.
 */
using UnityEngine;

public class UILoadControl : MonoBehaviour {
    private GameObject uiRoot = null;

    public PerformanceManager.PerformanceLevel NeedLevel = PerformanceManager.PerformanceLevel.Medium;

    // Use this for initialization
    #region 建立 UIRoot 和 测试入口场景
    void Awake()
    {
        if (!SingletonUnity<GameInUIManager>.Instance)
        {
            // uiRoot stays null when a UI manager already exists, so OnDestroy leaves that
            // existing root alone.
            uiRoot = Instantiate(Resources.Load("UI Root")) as GameObject;
        }
        //加载管理器功能脚本
        LoadScrits();
    }

    //负责加载GameScripts中的管理器，并将他们加载到场景中
    public void LoadScrits()
    {
        //在这里加载scripts
        GameObject scripts = null;

        if (scripts == null)
        {
            scripts = Instantiate(Resources.Load("GameScripts")) as GameObject;
        }

        ViewManager _viewManager = gameObject.GetComponent<ViewManager>();
        if (_viewManager == null)
        {
            _viewManager = gameObject.AddComponent<ViewManager>();
        }

        InfraredManager _InfraredManager = gameObject.GetComponent<InfraredManager>();
        if (_InfraredManager == null)
        {
            _InfraredManager = gameObject.AddComponent<InfraredManager>();
        }
        // The infrared shader mode is set to Environment whether the component was found or newly
        // added.
        _InfraredManager.mCurrentShader = InfraredManager.ShaderType.Environment;
    }
    #endregion

    void OnDestroy()
    {
        if (uiRoot != null)
            Destroy(uiRoot);
    }
}
