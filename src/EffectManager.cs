/*
 * Spawns client-side hit, muzzle flash, rocket and explosion effects in response to Messager
 * events. Start subscribes the handlers and OnDestroy removes them. Each handler takes an object
 * from PoolManager by resource path, places and activates it, then hands it back after a delay
 * through RecyleObject. The hit and muzzle handlers return early below Medium performance level,
 * while rocket launch and explosion run at every level. An explosion also sends Notify(0, null) to
 * every listed Animal.
 */
using UnityEngine;
using System.Collections.Generic;

using DicPointEffectInfos = System.Collections.Generic.Dictionary<string, string>;


using HitResult = Animal.HitResult;


using System;

/// <summary>
/// 客户端特效管理器,用于管理客户端所有特效的类,不需要和服务器通信数控制特效
/// </summary>
public class EffectManager : SingletonUnity<EffectManager>
{
    string[] terrainType = new string[] { "Untagged", "Water", "Stone", "Sand", "Grassland" };
    /// <summary>
    /// Maps a collider tag to an impact effect path. Only Untagged and Water are filled;
    /// onEnvironmentHit uses the groundImpact path for any other tag.
    /// </summary>
    DicPointEffectInfos dicMapEffectPath = new DicPointEffectInfos();
    void Start()
    {
        Messager.onAnimalHit += onAnimalHit;
        Messager.onEnvironmentHit += onEnvironmentHit;
        Messager.onWeaponEffect += OnWeaponEffect;
        Messager.onStartRocket += OnStartRocket;
        Messager.onExplosion += OnExplosion;
        Init();
    }

    void Init()
    {
        dicMapEffectPath.Add("Untagged", "Environment/groundImpact");
        dicMapEffectPath.Add("Water", "Environment/water_bullet_impact");
        // The map is filled at every level. The one-object preload of the ground impact happens
        // only at Medium or above, where the hit handlers run.
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Medium)
            return;
        PoolManager.Instance.PreLoadGameObject(dicMapEffectPath["Untagged"], 1);
    }

    public void onAnimalHit(Animal animal, List<HitResult> hitResults, bool isLastShow)
    {
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Medium)
            return;
        if (hitResults != null)
        {
            int i = 0;
            // The blood effect uses one point derived from all hit results and turns its forward
            // axis toward the camera.
            Vector3 hitPos = Animal.GetShowBloodHitPoint(hitResults);
            string effectPath = "AnimalHitFx/Blood_FX";
            GameObject effectObject = PoolManager.Instance.ActiveGameObject(effectPath);

            if (effectObject != null)
            {
                effectObject.transform.position = hitPos;
                effectObject.transform.forward = PlayerCamera.Instance.transform.position - hitPos;
                effectObject.SetActiveRecursively(true);
                ParticleSystem[] pss = effectObject.GetComponentsInChildren<ParticleSystem>();
                // Last-show hits play six times faster. The else branch sets 1 explicitly, so a
                // speed of 6 left from an earlier use does not carry over if the pool returns the
                // same object.
                if (isLastShow)
                {
                    for (i = 0; i < pss.Length; i++)
                    {
                        pss[i].playbackSpeed = 6;
                    }
                }
                else
                {
                    for (i = 0; i < pss.Length; i++)
                    {
                        pss[i].playbackSpeed = 1;
                    }
                }

                // Returned to the pool 0.7 seconds later, the same delay used for environment
                // impacts and muzzle flashes.
                RecyleObject(0.7f, effectObject, effectPath);
            }
        }
        return;
    }

    public void onEnvironmentHit(RaycastHit hit)
    {
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Medium)
            return;
        string tag;
        tag = hit.collider.gameObject.tag;
        string effectPath = null;
        // Tags without an entry fall back to the same path as Untagged.
        if (!dicMapEffectPath.TryGetValue(tag, out effectPath))
        {
            effectPath = "Environment/groundImpact";
        }

        GameObject effectObject = PoolManager.Instance.ActiveGameObject(effectPath);

        if (effectObject != null)
        {
            // 特效抬升0.05，防止看不到
            effectObject.transform.position = hit.point + Vector3.up * 0.05f;
            effectObject.SetActiveRecursively(true);
            RecyleObject(0.7f, effectObject, effectPath);
        }
        return;
    }

    void RecyleObject(float deleteTime, GameObject go, string path)
    {
        // Effect returns go through here with a resource path and a delay in seconds, both passed
        // on to PoolManager.Destory.
        PoolManager.Instance.Destory(go, path, deleteTime);
    }

    /// <summary>
    /// The last muzzle flash spawned, kept so that an isDestroy call can return it at once instead
    /// of waiting out its 0.7 second delay.
    /// </summary>
    private GameObject preWeaponEffect = null;
    public void OnWeaponEffect(Weapon weapon, bool isDestroy, Vector3 endPos)
    {
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Medium)
            return;
        string resPath = "WeaponFire/" + weapon.WeaponData.weaponfireName;

        if (isDestroy)
        {
            // The flash goes back under the path built from the weapon in this call, with no
            // delay, and the reference is then cleared.
            if (preWeaponEffect != null)
                RecyleObject(0, preWeaponEffect, resPath);
            preWeaponEffect = null;
        }
        else
        {
            // The flash shows unless IsAiming is set together with a sight other than Normal.
            if (!weapon.IsAiming || weapon.SightType == Sight.SightType.Normal)
            {
                GameObject e = PoolManager.Instance.ActiveGameObject(resPath);
                if (e != null)
                {
                    // Parented to the muzzle transform with zero local offset and rotation, so the
                    // flash follows the weapon while it plays.
                    e.transform.parent = weapon.BulletTransform;
                    e.transform.localPosition = Vector3.zero;
                    e.transform.localEulerAngles = Vector3.zero;
                    e.SetActiveRecursively(true);

                    // Also scheduled for return after 0.7 seconds, so a flash not cleared by an
                    // isDestroy call still goes back to the pool.
                    preWeaponEffect = e;
                    RecyleObject(0.7f, e, resPath);

                    // 枪口闪光设置自动销毁
                }
            }
        }
        return;
    }

    public void OnStartRocket(Weapon weapon, Vector3 endPos)
    {
        string bulletPath = "WeaponBullets/rocket";

        GameObject bullet = PoolManager.Instance.ActiveGameObject(bulletPath);
        if (bullet != null)
        {
            // The rocket starts at the muzzle with a zero local pose. RocketControl.Init receives
            // the muzzle's world position as the start and endPos as the target.
            bullet.transform.parent = weapon.BulletTransform;
            bullet.transform.localPosition = Vector3.zero;
            bullet.transform.localEulerAngles = Vector3.zero;
            bullet.SetActiveRecursively(true);

            RocketControl rc = bullet.GetComponent<RocketControl>();
            rc.Init(weapon, weapon.BulletTransform.position, endPos);
            // This launch sound is stopped again in OnExplosion.
            AudioManager.Instance.PlaySound(AudioManager.strRocketLaunchGunSound);
        }
    }

    public void OnExplosion(Vector3 endPos, string path)
    {
        // 如果当前行动的玩家已经死亡，那么关闭火箭音效
        SingletonDontDestoryUnity<AudioManager>.Instance.Stop(AudioManager.strRocketLaunchGunSound);

        GameObject explosion = PoolManager.Instance.ActiveGameObject(path);
        if (explosion != null)
        {
            explosion.transform.position = endPos;
            explosion.SetActiveRecursively(true);
            RecyleObject(2.0f, explosion, path);
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.strRocketExplodeGun1HitSound);
        }
            // Runs whether or not the pool returned an explosion object.
            SetFlee();
        
    }

    private void SetFlee()
    {
        var animals = ListedUnity<Animal>.List;
        for (int i = 0; i < animals.Count; i++)
        {
            // Each Animal in ListedUnity<Animal>.List gets Notify(0, null); an empty list does
            // nothing.
            animals[i].Notify(0, null);
        }
    }

    protected override void OnDestroy()
    {
        // Unsubscribing stops Messager from calling handlers on a destroyed manager.
        base.OnDestroy();
        Messager.onAnimalHit -= onAnimalHit;
        Messager.onEnvironmentHit -= onEnvironmentHit;
        Messager.onWeaponEffect -= OnWeaponEffect;
        Messager.onStartRocket -= OnStartRocket;
        Messager.onExplosion -= OnExplosion;
    }
}
