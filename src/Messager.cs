using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide events. Each delegate starts with an empty handler, so raising one with no subscriber
/// does nothing.
/// </summary>
public static class Messager
{
    public static Action<Animal, List<Animal.HitResult>, bool> onAnimalHit = delegate { };
    public static Action<Animal> onAnimalKilled = delegate { };
    public static Action<Animal> onAnimalExited = delegate { };
    public static Action<RaycastHit> onEnvironmentHit = delegate { };
    public static Action<object> evntLevelTimeEnd = delegate { };
    public static Action<LevelManager.LevelState> evntLevelEnd = delegate { };
    public static Action<Weapon, bool, Vector3> onWeaponEffect = delegate { };
    public static Action<Weapon, Vector3> onStartRocket = delegate { };
    public static Action<Vector3, string> onExplosion = delegate { };
    /// <summary>
    /// Infrared view on (true) or off (false), raised by ViewManager.
    /// </summary>
    public static Action<bool> onInfraredView = delegate { };

    public static void OnLevelTimeEnd(object o = null)
    {
        evntLevelTimeEnd(o);
    }

    public static void OnLevelEnd(LevelManager.LevelState state)
    {
        evntLevelEnd(state);
    }

    public static void OnWeaponEffect(Weapon weapon, bool stopShot, Vector3 hitPoint)
    {
        onWeaponEffect(weapon, stopShot, hitPoint);
    }

    public static void OnStartRocket(Weapon weapon, Vector3 target)
    {
        onStartRocket(weapon, target);
    }

    public static void OnExplosion(Vector3 position, string path)
    {
        onExplosion(position, path);
    }
}
