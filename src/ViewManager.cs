using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the scene's view mode (normal or infrared), the battery-empty flicker of the thermal view,
/// and one ground shadow per animal.
/// </summary>
public class ViewManager : SingletonUnity<ViewManager>
{
    private InfraredManager.ViewMode viewMode = InfraredManager.ViewMode.Default;

    private bool flicker;

    /// <summary>
    /// Set by DisableShadowsBeforeRegister: animals registered later get no shadow.
    /// </summary>
    private bool shadowsDisabled;

    private Dictionary<Animal, GameObject> shadows = new Dictionary<Animal, GameObject>();

    public InfraredManager.ViewMode ViewMode
    {
        get { return viewMode; }
    }

    /// <summary>
    /// While set, the thermal view flickers; clearing it restores full luminance.
    /// </summary>
    public bool Flicker
    {
        get { return flicker; }
        set
        {
            if (flicker && !value)
            {
                Shader.SetGlobalFloat("_ThermalLuminance", 1f);
            }
            flicker = value;
        }
    }

    public void SetInfrareMode()
    {
        SetViewMode(InfraredManager.ViewMode.Infrared);
    }

    public void SetDefaultMode()
    {
        SetViewMode(InfraredManager.ViewMode.Default);
    }

    /// <summary>
    /// Every InfraredManager listens on Messager.onInfraredView and swaps its materials.
    /// </summary>
    private void SetViewMode(InfraredManager.ViewMode mode)
    {
        if (viewMode == mode)
        {
            return;
        }
        viewMode = mode;
        Messager.onInfraredView(mode == InfraredManager.ViewMode.Infrared);
    }

    private void Update()
    {
        if (flicker)
        {
            Shader.SetGlobalFloat("_ThermalLuminance", Random.Range(0.2f, 1f));
        }
    }

    public void RegisterAnimalShadow(Animal animal)
    {
        if (shadowsDisabled || shadows.ContainsKey(animal))
        {
            return;
        }
        GameObject shadow = new GameObject("Shadow");
        shadow.transform.parent = animal.transform;
        shadow.transform.localPosition = Vector3.zero;
        shadows.Add(animal, shadow);
    }

    public void RemoveDieShadow(Animal animal)
    {
        GameObject shadow;
        if (shadows.TryGetValue(animal, out shadow))
        {
            shadows.Remove(animal);
            if (shadow != null)
            {
                Destroy(shadow);
            }
        }
    }

    public void DisableShadows()
    {
        foreach (GameObject shadow in shadows.Values)
        {
            if (shadow != null)
            {
                Destroy(shadow);
            }
        }
        shadows.Clear();
    }

    public void DisableShadowsBeforeRegister()
    {
        DisableShadows();
        shadowsDisabled = true;
    }
}
