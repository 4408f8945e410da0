/*
 * Drives one first-person weapon: it holds the magazine count, plays legacy Animation clips chosen
 * by enum index, and fires hitscan or rocket shots from the player camera. Awake builds a state
 * machine of eleven weapon states and starts it in NONE. InitWeapon must then supply WeaponData
 * before any shooting, timing or magazine call, because those read it directly. Input reaches the
 * states through SetCurrentState, which stores one EventState per frame. Update runs the active
 * state, then the sight, then clears the event. The states call back into PlayAnim, IsAnimDone,
 * Shoot and the bullet methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon : MonoBehaviour
{
    /// <summary>
    /// A const copy of the IDLE state number, usable where C# needs a constant expression, such as
    /// a switch case label.
    /// </summary>
    public static class ID { public const int Idle = (int)WeaponState.IDLE; }
    /// <summary>
    /// One-frame input events: Update resets the stored value to None right after the active state
    /// has had its one chance to read it.
    /// </summary>
    public enum EventState
    {
        None,
        Shoot,
        Load,
        WalkOne,
        WalkTwo,
        WeaponIn
    }

    #region 枚举
    //武器的动画枚举
    public enum WeaponAnimType
    {
        /// <summary>
        /// Each value is used as an index into animNames, so the numbering and that array's order
        /// must stay in step; for example, Telescope = 14 selects "telescope".
        /// </summary>
        Beloaded = 0,  //装弹
        Dartle = 1,  //连射
        DartleEnd = 2,  //连射结束
        DartlenStart = 3,  //连射开始
        Idle = 4,  //呼吸
        Move = 5,  //移动
        MoveEnd = 6,  //移动结束
        MoveStart = 7,  //移动开始
        PullBolt = 8,  //拉枪栓
        Shoot = 9,  //武器开火
        TakeOut = 10,  //武器退出镜头
        BeloadedStart = 11,  //装弹开始
        BeloadEnd= 12,   //装弹结束
        Stungrenade = 13,
        Telescope = 14
    };
    #endregion

    //瞄准镜准星
    private SightReticle sightReticle;

    public SightReticle SightReticle
    {
        get { return sightReticle; }
    }

    //瞄准镜类型
    public Sight.SightType SightType
    {
        get { return WeaponData.sightType; }
    }

    //武器类型
    public WeaponData.WeaponType WeaponType
    {
        get { return WeaponData.weaponType; }
    }

    //持有武器的玩家
    private Player player;

    public Player Player
    {
        get { return player; }
        set { player = value; }
    }

    //弹夹类型
    public WeaponData.MagazineType MagazineType
    {
        get { return WeaponData.magazinType; }
    }
    public Transform BulletTransform;    //射出子弹的位置

    public Transform CartridgePlaceTransform;   //炮弹抛出位置
    public Transform StungrenadeBodyTransform;//电击雷主体
    public Transform StungrenadeRingTransform;//电击雷圆环主体

    private Sight sight;
    public Sight Sight
    {
        get { return sight; }
    }

    //武器动画
    private Animation weaponAnimation;

    //武器动画状态
    private AnimationState currentAnimState;
    //武器动画名称
    public string mCurrentAnimationName;
    //武器播放状态
    private EventState eventState = EventState.None;
    public EventState CurrentEventState
    {
        get { return eventState; }
    }
    //武器状态机
    private StateMachine<Weapon> stateMachine;

    public Transform NightVisionTransform;//夜视仪的位置

    //武器的所有MeshRender组件
    private MeshRenderer[] meshRenderers;

    public GameObject SightVisionObject;

    //目前武器关卡数据属性
    private LevelData levelData;

    //是否有子节点动画，多动画属性
    public bool isHasChild;
    public Vector3 childOriginalPosition;//原始位置
    public Vector3 childOriginalEuler;
    /// <summary>
    /// The shot pose is filled by InitWeapon from the data's one* fields, and ReturnShotPosition
    /// copies it back onto this transform.
    /// </summary>
    private Vector3 shotEulerAngles = Vector3.zero;
    private Vector3 shotPosition = Vector3.zero;
    private Vector3 secondPosition = Vector3.zero;

    //武器模型是否可见
    private bool isVisible = true;
    //动画名称
    private string[] animNames = new[] { "Beloaded", "Dartle", "DartleEnd", "DartleStart", "Idle", "Move", "MoveEnd", "MoveStart", "PullBolt", "Shoot", "Takeout", "BeloadedStart", "BeloadedEnd", "stungrenade", "telescope" };

    //瞄准模式
    private bool isAiming = false;
    public bool IsAiming
    {
        get { return isAiming; }
        set { isAiming = value; }
    }
    //是否处于待机状态
    public bool IsIdle
    {
        get { return State == (int)WeaponState.IDLE; }
    }

    //当前武器状态
    public int State
    {
        // Returns -1 until Awake has created the state machine.
        get
        {
            if (stateMachine != null)
                return stateMachine.CurrentId;
            return -1;
        }
    }

    //绑定的武器数据类
    private WeaponData weaponData;
    public WeaponData WeaponData
    {
        get
        {
            return weaponData;
        }
    }

    //武器道具改造的武器数据
    private WeaponData propWeaponData;
    public WeaponData VisionWeaponData
    {
        get
        {
            return propWeaponData;
        }
        set
        {
            propWeaponData = value;
        }
    }

    //卡车的武器数据
    private WeaponData truckWeaponData;
    public WeaponData TruckWeaponData
    {
        get
        {
            return truckWeaponData;
        }
        set
        {
            truckWeaponData = value;
        }
    }

    //武器音效数据
    private WeaponAudioData weaponAudioData;
    public WeaponAudioData AudioData
    {
        get
        {
            return weaponAudioData;
        }
        set
        {
            weaponAudioData = value;
        }
    }

    //弹夹容量
    public int MagazineCapacity
    {
        get
        {
            return weaponData.magazineCapacity;
        }
    }

    //当前可用子弹数量
    private int bulletCount;
    public int BulletCount
    {
        get { return bulletCount; }
    }

    //退弹的动画播放速度
    public float RechamberTime
    {
        // A configured time of zero or less falls back to the clip's own length through
        // GetAnimTime, and the same holds for the three load timings below.
        get { return GetAnimTime(weaponData.rechamberTime, WeaponAnimType.PullBolt); }
    }
    //装弹开始的动画播放速度
    public float LoadStartTime
    {
        get { return GetAnimTime(weaponData.loadStartTime, WeaponAnimType.BeloadedStart); }
    }
    //装弹循环的动画播放速度
    public float LoadLoopTime
    {
        get { return GetAnimTime(weaponData.loadLoopTime, WeaponAnimType.Beloaded); }
    }
    //装弹结束的动画播放速度
    public float LoadEndTime
    {
        get { return GetAnimTime(weaponData.loadEndTime, WeaponAnimType.BeloadEnd); }
    }
    //当前武器动画状态
    public AnimationState CurrentAnimState
    {
        get { return currentAnimState; }
    }

    //设置子弹点位置
    public void SetBulletTransform(Transform bulletTransform)
    {
        BulletTransform = bulletTransform;
    }

    //是否是不是全自动弹夹
    public bool IsNoAuto
    {
        get
        {
            return weaponData.weaponAction == WeaponData.WeaponAction.NoAuto;
        }
    }


    //上层设置武器射击状态
    public void SetCurrentState(EventState state)
    {
        // Only the first event of a frame is kept. Later calls are ignored until Update resets
        // eventState, so if Shoot and Load both arrive in one frame, only whichever came first
        // survives.
        if (eventState == EventState.None)
            eventState = state;
    }
    public void SetState(int state)
    {
        stateMachine.SetState(state);
    }
    public void SetState(int state, params object[] args)
    {
        stateMachine.SetState(state, args);
    }

    //基本的动画操作
    //获得内部动画时间
    public float GetAnimTime(float time, WeaponAnimType animType)
    {
        if (time <= 0)
            time = GetAnimLength(animType);
        return time;
    }
    //根据动画类型来返回对应动画的长长度
    public float GetAnimLength(WeaponAnimType animType)
    {
        // animNames is indexed by the enum value. A name that the Animation component lacks is
        // logged and yields 0.
        string animName = animNames[(int)animType];
        if (weaponAnimation != null && !string.IsNullOrEmpty(animName))
        {
            AnimationState state = weaponAnimation[animName];
            if (state == null)
            {
                Debug.Log(animName);
                return 0;
            }
            return state.length;
        }
        return 0;
    }
    //获得动画播放时间
    public float GetAnimLength()
    {
        if (currentAnimState == null)
        {
            return 0;
        }
        // Gives the real playing time, which is the clip length divided by the absolute speed, so
        // a 2 s clip rewinding at speed -2 lasts 1 s.
        float length = currentAnimState.length;
        return length / Mathf.Abs(currentAnimState.speed);
    }
    //设置动画时间
    public void SetAnimLength(float time)
    {
        if (currentAnimState == null)
        {
            return;
        }
        float length = currentAnimState.length;
        // Sets the speed that fits the clip into time seconds; a 2 s clip with time 0.5 gets speed
        // 4.
        currentAnimState.speed = length / time;
    }
   //设置动画速度
    public void SetAnimSpeed(float speed)
    {
        if (currentAnimState == null)
        {
            return;
        }
        currentAnimState.speed = speed;
    }

    //获取装弹速度
    public float GetLoadSpeed()
    {
        // The Drink prop doubles the data speed, so 1.2 becomes 2.4.
        float speed = WeaponData.loadSpeed;
        if (Player.IsUseProp(Player.PropType.Drink))
        {
            speed *= 2;
        }
        return speed;
    }
    //获得退弹速度
    public float GetRechamberSpeed()
    {
        float speed = WeaponData.loadSpeed;
        if (Player.IsUseProp(Player.PropType.Drink))
        {
            speed *= 2;
        }
        return speed;

    }
    //获取待机动作速度
    public float GetIdleSpeed()
    {
        // Under the Drink prop this speed is scaled by 1.5 rather than doubled.
        float speed = WeaponData.loadSpeed;
        if (Player.IsUseProp(Player.PropType.Drink))
        {
            speed *= 1.5f;
        }
        return speed;
    }


    /// <summary>
    /// 播放动画
    /// </summary>
    public AnimationState PlayAnim(WeaponAnimType animType)
    {
        // The default is ClampForever with a 0.25 s crossfade, so the clip holds its last frame
        // instead of stopping.
        return PlayAnim(animType, WrapMode.ClampForever, 0.25f);
    }

    public AnimationState PlayAnim(WeaponAnimType animType, float fadeLength)
    {
        return PlayAnim(animType, WrapMode.ClampForever, fadeLength);
    }

    public AnimationState PlayAnim(WeaponAnimType animType, WrapMode wrapMode)
    {
        return PlayAnim(animType, wrapMode, 0.25f);
    }
    //倒退播放动画
    public AnimationState RewindAnim(WeaponAnimType animType)
    {
        string animName = animNames[(int)animType];
        if (weaponAnimation != null && !string.IsNullOrEmpty(animName))
        {
            AnimationState state = weaponAnimation[animName];
            if (state != null)
            {
                // Starts from the last frame at speed -1 so the clip runs backward;
                // IsReWindAnimDone then watches normalizedTime fall to 0.
                weaponAnimation.Play(animName);
                state.speed = -1;
                state.time = state.length;
            }
            // currentAnimState and the name are updated even when the clip is missing. In that
            // case the state is null, so both done-checks report true at once.
            currentAnimState = state;
            mCurrentAnimationName = animName;
            return currentAnimState;
        }
        return null;
    }


    /// <summary>
    /// A positive fadeLength blends in with CrossFade, while zero or less switches at once with
    /// Play. Either way the clip restarts at time 0 and speed 1, which overrides any earlier speed,
    /// so callers set the speed after this returns.
    /// </summary>
    public AnimationState PlayAnim(WeaponAnimType animType, WrapMode wrapMode, float fadeLength)
    {
        string animName = animNames[(int)animType];
        if (weaponAnimation != null && !string.IsNullOrEmpty(animName))
        {
            AnimationState state = weaponAnimation[animName];
            if (state != null)
            {
                if (fadeLength > 0)
                {
                    weaponAnimation.CrossFade(animName, fadeLength);
                }
                else
                {
                    weaponAnimation.Play(animName);
                }
                state.wrapMode = wrapMode;
                state.speed = 1;
                state.time = 0;
            }
            currentAnimState = state;
            mCurrentAnimationName = animName;
            return currentAnimState;
        }
        return null;
    }
    //立即停止动画
    public void StopAnim()
    {
        if (weaponAnimation != null && weaponAnimation.isPlaying && currentAnimState != null)
        {
            // Jumps the current clip to its end with Once wrap rather than stopping the component,
            // so it finishes and IsAnimDone can report true. RealStopAnim instead stops every
            // clip.
            currentAnimState.wrapMode = WrapMode.Once;
            currentAnimState.time = currentAnimState.length;
        }
    }

    public void RealStopAnim()
    {
        if (weaponAnimation != null)
        {
            weaponAnimation.Stop();
        }
    }
    //动画是否播放完成
    public bool IsAnimDone()
    {
        return currentAnimState == null || !currentAnimState.enabled || currentAnimState.normalizedTime >= 1;
    }

    /// <summary>
    /// Reports whether any clip on the component is playing, not only the current one.
    /// </summary>
    public bool isAnimPlaying()
    {
        if (weaponAnimation && weaponAnimation.isPlaying)
            return true;
        return false;
    }

    //动画倒退是否播放完成
    public bool IsReWindAnimDone()
    {
        return currentAnimState == null || !currentAnimState.enabled || currentAnimState.normalizedTime <= 0;
    }
    //设置动画速度
    public void SetPlayAnimSpeed(float speed)
    {
        if (currentAnimState != null)
            currentAnimState.speed = speed;
    }


    //设置武器后座力初始位置
    public void SetWeaponOriginPosition()
    {
        // Auto and Burst weapons take their rest pose from the burst-start clip, and the others
        // take it from Shoot. Setting speed 0 at time 0 afterwards freezes the weapon on that
        // first frame.
        if (weaponData.weaponAction == WeaponData.WeaponAction.auto 
            || weaponData.weaponAction == WeaponData.WeaponAction.Burst)
        { 
            PlayAnim(WeaponAnimType.DartlenStart, WrapMode.Once, 0);

        }
        else
        {
            PlayAnim(WeaponAnimType.Shoot, WrapMode.Once, 0);

        }
        if (currentAnimState != null)
        {
            currentAnimState.speed = 0;
            currentAnimState.time = 0;
        }       
    }
    //设置角色真正武器原始位置
    public void SetWeaponOriginPositionIdle()
    {
        // Uses the same freezing step with the first frame of Idle.
        PlayAnim(WeaponAnimType.Idle, WrapMode.Once, 0);
        if (currentAnimState != null)
        {
            currentAnimState.speed = 0;
            currentAnimState.time = 0;
        }
    }


    //增加指定数量的子弹
    public void AddBullet(int count)
    {
        // The count is clamped to capacity: with a capacity of 30, 25 bullets plus 10 gives 30.
        bulletCount += count;
        if (bulletCount > weaponData.magazineCapacity)
            bulletCount = weaponData.magazineCapacity;
    }
    //增加弹夹容量子弹
    public void AddBulletFull()
    {
        bulletCount = weaponData.magazineCapacity;
    }

    //弹夹无子弹
    public bool IsMagazineEmpty
    {
        get
        {
            return bulletCount <= 0;
        }
    }

    //弹夹满子弹
    public bool IsMagazineFull
    {
        get
        {
            return bulletCount >= weaponData.magazineCapacity;
        }


    }

    //武器发射子弹
    public void UseBullet()
    {
        // No lower bound here; callers check IsMagazineEmpty before firing.
        bulletCount--;
    }


    //重置武器位置
    public void ReturnShotPosition()
    {
        // Before InitWeapon has run, both vectors are zero, so this snaps the weapon to the
        // parent's origin.
        transform.localPosition = shotPosition;
        transform.localEulerAngles = shotEulerAngles;
    }
    //夜视仪激活
    public void InitSightUse()
    {
        // Skipped entirely at the Low performance level, leaving SightVisionObject unset.
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low)
        {
            // The bundle named after the current vision item's weapon is loaded only when it is
            // downloaded but not yet loaded. A copy of it is then instantiated, after which
            // UnLoad(false) is called on the bundle.
            string visionId = PlayerDataManager.GetCurrentUseVision();
            string weaponName = DataManager.GetWeaponTableData(visionId).BaseData.weaponName;
            AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(weaponName);
            if (asset.IsDownloaded && !asset.IsLoaded)
            {
                asset.Load();              
            }
            SightVisionObject = Instantiate(asset.LoadAsset(weaponName) as GameObject);
            asset.UnLoad(false);
        }

    }
    private void Awake()
    {
        // `animation` is the legacy shortcut to this object's own Animation component. When it is
        // absent, the first Animation among the children is used instead, and child 0's local pose
        // is recorded, which requires at least one child.
        if (weaponAnimation == null)
        {
            weaponAnimation = animation;
            isHasChild = false;
        }
        if (weaponAnimation == null)
        {
            weaponAnimation = GetComponentInChildren<Animation>();
            isHasChild = true;
            Transform child = gameObject.transform.GetChild(0);
            childOriginalPosition = child.localPosition;
            childOriginalEuler = child.localEulerAngles;
        }
        // Eleven states are registered below, matching the 11 given here, and the machine starts
        // in NONE until a state change arrives.
        stateMachine = new StateMachine<Weapon>(this, 11);
        //武器待机
        stateMachine.AddState(new WeaponNone(this), (int)WeaponState.NONE);
        stateMachine.AddState(new WeaponIdle(this), (int)WeaponState.IDLE);
        //武器装弹状态
        stateMachine.AddState(new Load(this), (int)WeaponState.LOAD);
        //枪械退弹
        stateMachine.AddState(new WeaponRechamber(this), (int)WeaponState.RECHAMBER);
        //单发射击
        stateMachine.AddState(new WeaponOneShot(this), (int)WeaponState.ONE_SHOT);
        //连发射击
        stateMachine.AddState(new WeaponMoreShot(this), (int)WeaponState.TIME_SHOT);
        stateMachine.AddState(new WeaponIn(this), (int)WeaponState.IN);
        stateMachine.AddState(new WeaponWalk(this), (int)WeaponState.WALK);
        stateMachine.AddState(new WeaponOut(this), (int)WeaponState.OUT);
        stateMachine.AddState(new ThrowGrenade(this), (int)WeaponState.SPECIAL);
        stateMachine.AddState(new NightVisionUse(this), (int)WeaponState.NIGHT_VISION);
        stateMachine.SetState((int)WeaponState.NONE);
        // Any collider on the weapon becomes a trigger, so it reports overlaps instead of
        // blocking.
        if (collider)
            collider.isTrigger = true;
        isVisible = true;

        InfraredManager infraredManager = gameObject.GetComponent<InfraredManager>();
        if (infraredManager == null)
        {
            infraredManager = gameObject.AddComponent<InfraredManager>();
        }
        infraredManager.mCurrentShader = InfraredManager.ShaderType.Environment;
    }


    //初始化武器数据
    public void InitWeapon(WeaponData data)
    {
        // Order matters here: weaponData is set first because Sight, the reticle radii and
        // AddBulletFull all read it. The scene must contain an object named SightReticle, or
        // GetComponent is called on null.
        weaponData = data;
        levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
        AudioData = DataManager.GetWeaponAudioData(weaponData.WeaponAudioName);
        string uuid = PlayerDataManager.GetCurrentUseVision();

        VisionWeaponData = DataManager.GetWeaponTableData(uuid).CurrentData;
        uuid = PlayerDataManager.GetCurrentUseTruck();
        TruckWeaponData = DataManager.GetWeaponTableData(uuid).CurrentData;
        sight = new Sight(weaponData, VisionWeaponData);
        meshRenderers = GetComponentsInChildren<MeshRenderer>();

        GameObject reticleObject = GameObject.Find("SightReticle");
        sightReticle = reticleObject.GetComponent<SightReticle>();
        sightReticle.InitReticle(weaponData.minReticleRadius, weaponData.maxReticleRadius);
        sightReticle.SetDeccSpeed(0.25F);
        //武器子弹装满
        AddBulletFull();
        // These are optional child mount points, and the ring is looked up only when the body
        // exists.
        CartridgePlaceTransform = TransformUtil.FindChildTransform(gameObject, "cartridgePlace");
        StungrenadeBodyTransform = TransformUtil.FindChildTransform(gameObject, "stungrenade_body");
        if (StungrenadeBodyTransform !=null)
            StungrenadeRingTransform = TransformUtil.FindChildTransform(StungrenadeBodyTransform.gameObject, "stungrenade_ring");
        NightVisionTransform = TransformUtil.FindChildTransform(gameObject, "telescopeParent");

        shotEulerAngles = new Vector3(data.oneEulerX, data.oneEulerY, data.oneEulerZ);

        shotPosition = new Vector3(data.onePosX, data.onePosY, data.onePosZ);

        secondPosition = new Vector3(data.twoPosX, data.twoPosY, data.twoPosZ);
    }
    //设置武器的模型
    public void SetWeaponVisual(bool visible)
    {
        // Renderers change only on an actual visibility change. meshRenderers is collected in
        // InitWeapon, so before that call only the flag changes.
        if (isVisible != visible)
        {
            isVisible = visible;
            if (meshRenderers != null)
            {
                for (int i = 0; i < meshRenderers.Length; i++)
                    meshRenderers[i].enabled = visible;
            }
        }
    }
    //武器使用炮弹类型
    public void SpecialShoot()
    {
        // Fires only while in a shooting state with ammo left, and one round is used whatever
        // numsShot is.
        if ((State != (int)WeaponState.TIME_SHOT && State != (int)WeaponState.ONE_SHOT) || IsMagazineEmpty)
            return;
        UseBullet();
        Animal.SettingBoundEnable(true);
        int layerMask = 3584;//只将火箭筒能射击到怪物和地面
        PlayerCamera playerCamera = SingletonUnity<PlayerCamera>.Instance;
        Vector3 direction = playerCamera.transform.forward;
        Vector3 origin = playerCamera.transform.position;
        // Damage splits evenly over numsShot, so 100 over 4 gives 25, without the 1.5 bonus that
        // Shoot applies.
        if (weaponData.numsShot > 1)
        {
            shotDamage = weaponData.damage / weaponData.numsShot;
        }
        else
        {
            shotDamage = weaponData.damage;
        }
        Vector3 hitPoint = Vector3.zero;
        float radius;
        // Each pass raycasts one spread direction and takes the nearest hit. Only the last pass's
        // hitPoint reaches OnStartRocket, and a pass with no hit places it 100 units along the
        // ray.
        for (int i = 0; i < WeaponData.numsShot; i++)
        {
            direction = playerCamera.transform.forward;

            radius = GetReticleRadius();

            if (radius > 0)
            {
                Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
                Vector2 screenPoint = playerCamera.ScreenCenter + offset;
                direction = playerCamera.camera.ScreenPointToRay(screenPoint).direction;
            }
            RaycastHit[] hits = Physics.RaycastAll(origin, direction, float.MaxValue, layerMask);
            hitPoint = origin + direction * 100;
            if (hits != null && hits.Length > 0)
            {
                SortRaycastHit(hits);
                hitPoint = hits[0].point;
            }
        }
        Messager.OnStartRocket(this, hitPoint);
        Animal.SettingBoundEnable(false);
        // Recoil scales with zoom: a CurrentFov of 30 against an OriginalFov of 60 gives 0.5. The
        // clamp to 0.1..1 means zooming in never raises recoil above maxRecoil.
        float fovRatio = SingletonUnity<PlayerCamera>.Instance.CurrentFov / (SingletonUnity<PlayerCamera>.Instance).OriginalFov;
        fovRatio = Mathf.Clamp(fovRatio, 0.1f, 1);
        SingletonUnity<PlayerCamera>.Instance.ApplyWeaponVelocity(weaponData.maxRecoil * fovRatio);
        sightReticle.ApplyRecoil(weaponData.maxReticleRadius);

        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioData.shotAudio);
      
    }

    //普通武器射击
    public void Shoot()
    {
        if ((State != (int)WeaponState.TIME_SHOT && State != (int)WeaponState.ONE_SHOT) || IsMagazineEmpty)
            return;
        // isNeedStopShot is cleared on each valid shot and is set again only if a hit animal asks
        // to stop.
        isNeedStopShot = false;
        UseBullet();
        bool stopShot = false;
        Animal.SettingBoundEnable(true);
        int layerMask = 2099728;//获取特定的层
        PlayerCamera playerCamera = SingletonUnity<PlayerCamera>.Instance;
        Vector3 direction = playerCamera.transform.forward;
        Vector3 origin = playerCamera.transform.position;
        List<Animal> hitAnimals = new List<Animal>();
        // The reticle sets the spread, and a radius of 0 (aiming) collapses the volley to one
        // exact ray. environmentShotIndex is picked before that, from 0 to numsShot-1, and selects
        // the one pellet allowed to report an environment impact.
        float reticleRadius = GetReticleRadius();
        int shotCount = weaponData.numsShot;
        int environmentShotIndex = Random.Range(0, shotCount);
        if (reticleRadius == 0)
            shotCount = 1;
        if (shotCount > 1)
        {
            // Pellets share the damage with a 1.5 bonus: 60 over 4 pellets is 15 each, and times
            // 1.5 gives 22.5.
            shotDamage = weaponData.damage / shotCount * 1.5F;
        }
        else
        {
            shotDamage = weaponData.damage;
        }
        Vector3 hitPoint = Vector3.zero;
        for (int shotIndex = 0; shotIndex < shotCount; ++shotIndex)
        {
            direction = playerCamera.transform.forward;
            if (reticleRadius > 0)
            {
                Vector2 offset = UnityEngine.Random.insideUnitCircle * reticleRadius;
                Vector2 screenPoint = playerCamera.ScreenCenter + offset;
                direction = playerCamera.camera.ScreenPointToRay(screenPoint).direction;
            }
            // Hits are sorted nearest first so the loop meets blockers in order, and a ray with no
            // hits leaves hitPoint 1000 units out.
            RaycastHit[] hits = Physics.RaycastAll(origin, direction, float.MaxValue, layerMask);
            hitPoint = origin + direction * 1000;

            if (hits != null && hits.Length > 0)
            {
                SortRaycastHit(hits);
                int i = 0;
                RaycastHit hit;
                for (; i < hits.Length; i++)
                {
                    hit = hits[i];
                    Animal animal = hit.collider.gameObject.GetComponent<Animal>();
                    //如果检测到怪物则开始计算伤害
                    if (animal == null)
                    {
                        // Any non-animal collider stops this pellet. A single ray always reports
                        // the impact, but in a volley only the pellet at environmentShotIndex
                        // does, so one volley spawns at most one environment effect.
                        if (shotCount == 1)
                        {
                            hitPoint = hit.point;
                            Messager.onEnvironmentHit(hit);
                            break;
                        }
                        else
                        {
                            if (shotIndex == environmentShotIndex)
                            {
                                hitPoint = hit.point;
                                Messager.onEnvironmentHit(hit);
                            }
                            break;
                        }
                    }
                    else
                    {
                        List<Animal.HitResult> hitResults = new List<Animal.HitResult>();
                        // An animal collider counts only if DoMoreDetect confirms part hits along
                        // the ray; otherwise the loop moves on to the next, farther hit.
                        if (animal.DoMoreDetect(new Ray(origin, direction), ref hitResults))
                        {
                            WeaponShotInfo shotInfo = new WeaponShotInfo();
                            shotInfo.animal = animal;
                            shotInfo.damage = this.shotDamage;
                            shotInfo.hitResults = hitResults;
                            // Each confirming pellet appends the animal, so several pellets on one
                            // animal add it several times. NotifyHit may set stopShot.
                            hitAnimals.Add(animal);
                            animal.NotifyHit(shotInfo, hitAnimals, ref stopShot);
                            break;
                        }
                    }
                }
            }
        }
        // This receives the last pellet's hitPoint. If any NotifyHit set stopShot, the sound,
        // ProcessingHit and flee alert are all skipped, and isNeedStopShot is raised instead.
        Messager.OnWeaponEffect(this, stopShot, hitPoint);
        if (!stopShot)
        {
            SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioData.shotAudio);
            for (int j = 0; j < hitAnimals.Count; j++)
            {
                hitAnimals[j].ProcessingHit(false);
            }

            SetFlee();
        }
        else
        {
            isNeedStopShot = true;
        }
        // Bounds are switched back off before the recoil step, mirroring the call made before the
        // rays.
        Animal.SettingBoundEnable(false);
        float fovRatio = SingletonUnity<PlayerCamera>.Instance.CurrentFov / (SingletonUnity<PlayerCamera>.Instance).OriginalFov;
        fovRatio = Mathf.Clamp(fovRatio, 0.1f, 1);
        SingletonUnity<PlayerCamera>.Instance.ApplyWeaponVelocity(weaponData.maxRecoil * fovRatio);
        sightReticle.ApplyRecoil(weaponData.maxReticleRadius);
    }

    //让周围的动物逃跑
    private void SetFlee()
    {
        List<Animal> animals = ListedUnity<Animal>.List;
        // When the SHOT_STATE helper is off and the mode is neither of the two Motion modes, every
        // listed Animal gets Notify(0, null). In the Motion modes nothing is sent.
        if (!SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE))
        {            
            if (levelData.gameMode == LevelData.GameMode.Motion_Hunt_Mode || levelData.gameMode == LevelData.GameMode.Motion_Wave_Mode)
            {
            }
            else
            {
                for (int i = 0; i < animals.Count; i++)
                {
                    animals[i].Notify(0, null);
                }
            }
        }
    }
    //排序射线信息
    private void SortRaycastHit(RaycastHit[] hits)
    {
        // An in-place exchange sort by ascending distance, O(n²) in the hit count; RaycastAll does
        // not return its hits in order.
        int count = hits.Length;
        for (int i = 0; i < count - 1; i++)
        {
            for (int j = i + 1; j < count; j++)
            {
                if (hits[i].distance > hits[j].distance)
                {
                    RaycastHit temp = hits[i];
                    hits[i] = hits[j];
                    hits[j] = temp;
                }
            }
        }
    }
    //获得准星大小
    private float GetReticleRadius()
    {
        if (IsAiming)
            return 0;
        // Gives the spread radius in pixels: MinSpread times half the screen height, so 0.05 at
        // 1080 px gives 27 px.
        return sightReticle.MinSpread * Screen.height / 2f;
    }

    //武器射击信息
    public class WeaponShotInfo
    {
        //中弹者
        public Animal animal;

        //中弹者被击中的部位
        public List<Animal.HitResult> hitResults;

        //武器伤害
        public float damage;
    }

    //是否需要停止射击
    public bool isNeedStopShot = false;

    //武器伤害
    private float shotDamage = 0f;

    private void Update()
    {
        // Order matters: the active state reads eventState first, then the sight updates, then the
        // event is cleared, so each event lasts at most one frame.
        stateMachine.Update();
        //更新瞄准镜
        if (sight != null)
            sight.Update();
        eventState = EventState.None;
    }
}
