using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide events. Each delegate starts with an empty handler, so raising one with no subscriber
/// does nothing. The action_N names are the same delegates as the named ones.
/// </summary>
public static class Messager
{
    public static Action<Animal, List<Animal.HitResult>, bool> onAnimalHit = delegate { };
    public static Action<Animal> onAnimalKilled = delegate { };
    public static Action<Animal> onAnimalExited = delegate { };
    public static Action<RaycastHit> onEnvironmentHit = delegate { };
    public static Action<object> evntLevelTimeEnd = delegate { };
    public static Action<LevelManager.LevelState> evntLevelEnd = delegate { };
    public static Action<Weapon, bool, Vector3> action_6 = delegate { };
    public static Action<Weapon, Vector3> action_7 = delegate { };
    public static Action<Vector3, string> action_8 = delegate { };
    /// <summary>
    /// Infrared view on (true) or off (false), raised by ViewManager.
    /// </summary>
    public static Action<bool> action_9 = delegate { };

    public static Action<Animal, List<Animal.HitResult>, bool> action_0 { get { return onAnimalHit; } set { onAnimalHit = value; } }
    public static Action<RaycastHit> action_3 { get { return onEnvironmentHit; } set { onEnvironmentHit = value; } }
    public static Action<LevelManager.LevelState> action_5 { get { return evntLevelEnd; } set { evntLevelEnd = value; } }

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
        action_6(weapon, stopShot, hitPoint);
    }

    public static void OnStartRocket(Weapon weapon, Vector3 target)
    {
        action_7(weapon, target);
    }

    public static void OnExplosion(Vector3 position, string path)
    {
        action_8(position, path);
    }
}
