/*
 * Builds and drives the first-person weapon rig for the player. Awake loads the current weapon's
 * table data, instantiates the gun with its upgraded muzzle, magazine and sight parts, parents the
 * gun and hand to the PlayerCamera, and creates a melee weapon when the level and performance
 * level allow it. Input arrives as one TouchEvent per frame: SetTouchEvent keeps the first one,
 * and Update consumes it and resets it at the end. Update then runs a four-state aim machine
 * (Idle, IdleToSight, Sight, SightToIdle) stored in m_state. The two transition states blend the
 * weapon between a hip pose and an aim pose through m_soomAmount, and a second Sight touch can
 * reverse either transition partway. A prop bit mask changes the timing: Drink halves transition
 * times and suppresses the aiming camera shake.
 */
using System.Linq;
using UnityEngine;

public class Player : MonoBehaviour {

    public enum PropType
    {
        Drink = 0,
        Battery
    }

    /// <summary>
    /// Bit mask of active props, where the bit index is the PropType value: Drink is bit 0 (value
    /// 1) and Battery is bit 1 (value 2). Nothing here clears a bit once it is set.
    /// </summary>
    private int m_useProp = 0;

    public void AddUseProp(PropType type)
    {
        // Setting a bit is idempotent. For example, adding Battery twice leaves the mask at 2.
        m_useProp |= 1 << (int)type;
    }
    
    public bool isCanUseProp()
    {
        // True only when the gun is in none of the four listed weapon states and no attack is
        // running.
        return m_weapon.State != (int)WeaponState.NONE
        && m_weapon.State != (int)WeaponState.OUT
        && m_weapon.State != (int)WeaponState.IN 
        && m_weapon.State != (int)WeaponState.SPECIAL
        && m_isAttack == false;
    }

    public void UseStunGrenade()
    {
        ThrowStunGrenade(0.2f);
    }

    public bool IsUseProp(PropType type)
    {
        // With a mask of 3, both Drink (1) and Battery (2) report true; with a mask of 2, only
        // Battery does.
        return (m_useProp & (1 << (int)type)) > 0;
    }

    public Weapon Weapon
    {
        get { return m_weapon; }
    }

    public NearWeapon NearWeapon
    {
        get { return m_nearWeapon; }
    }

    public GameObject ScopeSight
    {
        get {
            return m_scopeSight;
        }
        set {
            m_scopeSight = value;
        }
    }

    public bool IsAttacking
    {
        get {
            return m_isAttack;
        }
        set {
            m_isAttack = value;
        }
    }

    public bool IsUseNearWeapon
    {
        get {
            return m_isUseNearWeapon;
        }
        set {
            m_isUseNearWeapon = value;
        }
    }

    public bool IsUseCamera
    {
        get {
            return m_isUseCamera;
        }
        set {
            m_isUseCamera = value;
        }
    }

    public int MoveDirection
    {
        get
        {
            return m_moveDirection;
        }
        set
        {
            m_moveDirection = value;
        }
    }

    public UIPanel SightObjectPanel;

    public bool IsChangingSight
    {
        get {
            // True during either animated transition between hip pose and aim pose.
            return m_state == (int)State.SightToIdle || m_state == (int)State.IdleToSight;
        }
    }

    public bool IsInSight
    {
        get {
            return m_state == (int)State.Sight;
        }
    }

    public bool IsIdle
    {
        get {
            return m_state == (int)State.Idle;
        }
    }

    private bool InfraredTouchDown = false ;
    private int m_moveDirection = 0;

    public TouchEvent CurrentTouchEvent
    {
        get {
            return m_touchEvent;
        }
    }

    private bool m_isAttack = false;

    private Weapon m_weapon;
    private NearWeapon m_nearWeapon;
    private Hand m_hand;
    public WeaponTableData mWeaponTableData;

    private GameObject m_scopeSight;
    /// <summary>
    /// Stored as an int in m_state. Undefine matches no case in Update, so touches are ignored
    /// until SetWeaponIn or InitPlayer sets Idle.
    /// </summary>
    private enum State
    {
        Undefine = -1,
        Idle = 0,
        IdleToSight = 2,
        Sight = 1,
        SightToIdle = 3
    }

    public enum TouchEvent
    {
        None = 0,
        Shoot = 1,
        Sight = 2,
        Load = 3,
        WalkOne = 4,
        WalkTwo = 5,
    }

    /// <summary>
    /// Gates camera movement in Idle and both CanMove properties.
    /// </summary>
    private bool m_isUseCamera = true;
    private bool m_isUseNearWeapon = false;
    private TouchEvent m_touchEvent;
    private int m_state = (int)State.Undefine;

    private StateMachine<Player> m_stateMachine;

    private bool m_isNightVision;
    private InfraredManager.ViewMode m_viewMode;

    /// <summary>
    /// Position1 and Euler1 form the hip pose, and Position2 with Euler2 forms the aim pose.
    /// CreateWeapon overwrites Position1, Euler1 and Position2 from the weapon data, but it leaves
    /// Euler2 as set here or in the inspector.
    /// </summary>
    public Vector3 WeaponLocalPosition1 = new Vector3(0.1215907f, -0.1415291f, 0.6809463f);
    public Vector3 WeaponLocalEuler1 = new Vector3(354.7942f, 348.1429f, 359.8332f);
    public Vector3 WeaponLocalEuler2 = Vector3.zero;
    public Vector3 WeaponLocalPosition2 = new Vector3(-0.00212f, -0.1111f, 0.404f);

    private PlayerCamera m_camera;
    private LevelData m_levelData;

    /// <summary>
    /// The order matters. mWeaponTableData must be loaded before CreateWeapon because UpdatePart
    /// reads it. CreateWeapon must also run before the pose is applied, because it replaces
    /// WeaponLocalPosition1 and WeaponLocalEuler1. m_state stays Undefine, so the rig is hidden and
    /// inert until InitPlayer or SetWeaponIn runs.
    /// </summary>
    void Awake()
    {
        m_state = (int)State.Undefine;
        m_camera = SingletonUnity<PlayerCamera>.Instance;

        string weaponName = PlayerDataManager.GetCurrentUseWeapon();
        mWeaponTableData = DataManager.GetWeaponTableData(weaponName);

        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        m_levelData = levelManager.LevelData;

        WeaponData weaponData = mWeaponTableData.CurrentData;
        if (m_hand == null)
        {
            m_hand = this.gameObject.AddComponent<Hand>();
        }

        CreateWeapon(weaponData);

        m_weapon.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;

        m_weapon.transform.localPosition = WeaponLocalPosition1;
        m_weapon.transform.localEulerAngles = WeaponLocalEuler1;

        // The hand is moved onto the gun's world position before it is attached, so it follows the
        // gun under the camera.
        m_hand.mHand.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;
        m_hand.mHand.transform.position = m_weapon.transform.position;
        m_hand.AttachToWeapon(m_weapon.gameObject);

        SetWeaponVisual(false);

        CreateNearWeapon();
        m_isUseNearWeapon = false;
    }

	public void ChangeWeapon(float time)
	{
	    // Passes the given duration to the weapon's OUT state. No aim-state bookkeeping happens
	    // here.
	    m_weapon.SetState((int)WeaponState.OUT, time);
	}

    public void ThrowStunGrenade(float time)
    {
        // When the player is neither in sight nor entering it, only the weapon state changes, and
        // the last argument is 0. Otherwise the last argument is 1 and the view also zooms back
        // out.
        if(m_state != (int) State.Sight && m_state != (int) State.IdleToSight)
        {
            m_weapon.SetState((int)WeaponState.OUT, time, 1, 0);
        }
        else
        {
            m_weapon.SetState((int)WeaponState.OUT, time, 1, 1);

            // Half the weapon's animTime, but never below 0.1 s. For example, animTime 0.4 gives
            // 0.2, and animTime 0.1 gives 0.05, which is raised to 0.1.
            float changeSightTime = Mathf.Max(m_weapon.WeaponData.animTime * 0.5f, 0.1f);
            SightToIdle(changeSightTime);
        }
    }

    /// <summary>
    /// Opening only goes ahead when the sight's CanUseInfrared allows it, otherwise the player gets a
    /// cooling-down message. Closing turns the infrared sight off directly with no state change.
    /// </summary>
    public void UseNightVision(bool isOpen)
    {
        float time = 0.2f;

        if (isOpen)
        {
            if(m_weapon.Sight.CanUseInfrared)
            {
                // Same split as ThrowStunGrenade, but with 2 as the third argument.
                if(m_state != (int) State.Sight && m_state != (int) State.IdleToSight)
                {
                    m_weapon.SetState((int)WeaponState.OUT, time, 2, 0);
                }
                else
                {
                    m_weapon.SetState((int)WeaponState.OUT, time, 2, 1);

                    // The floor here is 0.15 s. For example, animTime 0.2 gives 0.1, which is
                    // raised to 0.15.
                    float changeSightTime = Mathf.Max(m_weapon.WeaponData.animTime * 0.5f, 0.15f);
                    SightToIdle(changeSightTime);
                }
                InfraredTouchDown = true;
            }
            else
                SingletonDontDestoryUnity<GameManger>.Instance.Toatast("Overheated. Wait for TVG cooling down. Try Efficient Coolant!");
        }
        else
        {
            m_weapon.Sight.SightInfraredEnable(false);
        }

    }

    public void ShowNearWeapon(bool isShow)
    {
        // Showing the melee weapon hides the gun, hand, reticle and night vision. Hiding it runs
        // InitPlayer, which restores the gun to the hip pose and sets m_state to Idle. After that
        // the weapon state is forced to NONE.
        if(isShow)
        {
            SetWeaponVisual(false);
            UseNearWeapon();
            m_weapon.SightReticle.Alpha = 0.0f;
            UseNightVision(false);
        }
        else
        {
            SetNearWeaponVisual(false);
            InitPlayer();
            m_weapon.SetState((int)WeaponState.NONE);
            m_weapon.SightReticle.Alpha = 1f;
        }
    }

    public void DestroyWeapon()
    {
        // Each object is checked on its own, so a rig missing its melee weapon is still torn down.
        if(m_weapon != null)
        {
            GameObject.Destroy(m_weapon.gameObject);
        }

        if(m_hand != null)
        {
            GameObject.Destroy(m_hand.mHand);
        }

        if(m_nearWeapon != null)
        {
            GameObject.Destroy(m_nearWeapon.gameObject);
        }
    }

    public void SetTouchEvent(TouchEvent tp, float uiStateLastTime)
    {
        // Only the first event in a frame is kept. Update resets this field to None after handling
        // it, so later calls in the same frame are dropped.
        if(m_touchEvent == TouchEvent.None)
            m_touchEvent = tp;
    }

    public void SetWeaponVisual(bool isVisual)
    {
        // The gun and the hand are always toggled together.
        m_weapon.SetWeaponVisual(isVisual);
        m_hand.SetVisual(isVisual);
    }

    public void SetNearWeaponVisual(bool isVisual)
    {
        // m_nearWeapon may be absent because CreateNearWeapon can skip creation. The hand is
        // toggled either way.
        if (m_nearWeapon != null)
        {
            m_nearWeapon.SetWeaponVisual(isVisual);
        }
        m_hand.SetVisual(isVisual);
    }

    public void SetTouchEvent(TouchEvent tp)
    {
        SetTouchEvent(tp, 0f);
    }

    private void CreateWeapon(WeaponData weaponData)
    {
        string weaponName = weaponData.weaponName;
        // The asset is loaded through the factory, instantiated, and then handed back to the
        // factory with Unload at the end of this method.
        GameObject weaponObj = Singleton<WeaponFactroy>.Instance.LoadAsset(weaponName);
        GameObject weriapObj = Instantiate(weaponObj) as GameObject;

        if (weriapObj != null)
        {
            // m_weapon must be assigned before UpdatePart, which calls
            // m_weapon.SetBulletTransform.
            m_weapon = weriapObj.AddComponent<Weapon>();                        
        }

        // Update Part
        UpdatePart(weriapObj, weaponData.tableName);
        
        m_weapon.Player = this;
        m_weapon.InitWeapon(weaponData);

        // These pose values are applied by Awake and InitPlayer. The transition blends use them as
        // the hip endpoint (1) and the aim endpoint (2).
        this.WeaponLocalEuler1 = new Vector3(weaponData.oneEulerX, weaponData.oneEulerY, weaponData.oneEulerZ);
        this.WeaponLocalPosition1 = new Vector3(weaponData.onePosX, weaponData.onePosY, weaponData.onePosZ);

        this.WeaponLocalPosition2 = new Vector3(weaponData.twoPosX, weaponData.twoPosY, weaponData.twoPosZ);

        Singleton<WeaponFactroy>.Instance.Unload(weaponName);
    }

    /// <summary>
    /// Requires m_nearWeapon to exist. The hand is reparented and attached before it is moved to
    /// the axe, then the axe enters its In state and is shown.
    /// </summary>
    private void UseNearWeapon()
    {
        m_hand.mHand.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;
        m_hand.AttachToWeapon(m_nearWeapon.gameObject);
        m_hand.mHand.transform.position = m_nearWeapon.transform.position;
        m_nearWeapon.SetState((int)NearWeapon.NearWeaponState.In);
        SetNearWeaponVisual(true); 
    }

    /// <summary>
    /// Name of the animal whose camera clip was last added. It lets repeated calls for the same
    /// animal skip the resource load.
    /// </summary>
    private string m_AttackNameOld = string.Empty;

    private void AddClipToPlayerCamera(AnimalData animalData)
    {
        // Runs only for a new animal whose attackChance is above -1. If the resource fails to
        // load, the cache is not updated, so the next call tries again.
        if (m_AttackNameOld != animalData.resName && animalData.attackChance > -1)
        {
            string str = "NeedRecord/Animal/" + animalData.resName + "_camera";
            GameObject clipObj = Resources.Load(str) as GameObject;

            if (clipObj!=null)
            {
                AnimationClip clip = clipObj.animation.clip;
                GameObject cameraObj = SingletonUnity<PlayerCamera>.Instance.gameObject;
                Animation ani = cameraObj.GetComponent<Animation>();
                // Adds an Animation component when the camera has none, so the AddClip call below
                // has a component to use.
                if (ani == null)
                {
                    cameraObj.AddComponent<Animation>();
                }

                cameraObj.animation.AddClip(clip, "attackCamera_" + animalData.resName);
                cameraObj.animation.playAutomatically = false;
                m_AttackNameOld = animalData.resName;
            }
        }
    }

    public void PlayCameraAnim(AnimalData animalData)
    {
        AddClipToPlayerCamera(animalData);

        GameObject cameraObj = SingletonUnity<PlayerCamera>.Instance.gameObject;
        // Plays the clip under the same "attackCamera_" name that AddClipToPlayerCamera registers.
        cameraObj.animation.Play("attackCamera_" + animalData.resName);
    }

    /// <summary>
    /// Camera-local pose of the melee weapon.
    /// </summary>
    private Vector3 localPosition = new Vector3(0.04027037f, -0.1027838f, 0.6672522f);
    private Vector3 localEulerAngles = new Vector3(355, 352.6f, 359.84f);

    private void CreateNearWeapon()
    {
        // On the Low performance level no melee weapon is created. UseNearWeapon and the camera
        // clip preload are then unavailable.
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() == PerformanceManager.PerformanceLevel.Low)
        {
            Debug.Log("Test");
            return;
        }
        
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;

        // A melee weapon exists only when attackPlayerValue is at least 0 and the game mode is
        // neither of the two motion modes.
        if(levelManager.LevelData.attackPlayerValue >= 0 && levelManager.LevelData.gameMode != LevelData.GameMode.Motion_Hunt_Mode && levelManager.LevelData.gameMode != LevelData.GameMode.Motion_Wave_Mode)
        {
            // An existing melee weapon is reused and only re-posed.
            if (m_nearWeapon == null)
            {
                GameObject nearGameObj = Instantiate(Resources.Load("NeedRecord/Weapon/melee_axe1")) as GameObject;
                m_nearWeapon = nearGameObj.GetComponent<NearWeapon>();
            }

            m_nearWeapon.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;

            m_nearWeapon.transform.localPosition = localPosition;

            m_nearWeapon.transform.localEulerAngles = localEulerAngles;
            m_nearWeapon.SetWeaponVisual(false);

            m_nearWeapon.SetState((int)NearWeapon.NearWeaponState.Idle);


            // Preloads the attack camera clip for the level's target animal, so PlayCameraAnim
            // does not load it later.
            AnimalData animalData = DataManager.GetAnimData(levelManager.LevelData.target);

            AddClipToPlayerCamera(animalData);

            Debug.Log("CreateNearWeapon");
        }
    }

    /// <summary>
    /// Removes every descendant of obj but keeps obj itself.
    /// </summary>
    private void DestoryChild(GameObject obj)
    {
        if (obj != null)
        {
            // GetComponentsInChildren also returns obj's own transform, which the check below
            // skips. DestroyImmediate clears children in the same frame, so a new part can be
            // parented straight away. Once a parent is destroyed, its descendants later in the
            // array compare equal to null, which is why null entries are skipped.
            Transform[] transforms = obj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < transforms.Length; i ++)
            {
                if (transforms[i] != null && transforms[i].gameObject != obj)
                {
                    DestroyImmediate(transforms[i].gameObject);
                }
            }
        }
    }

    private void UpdatePart(GameObject obj, string tableName)
    {
        // Packed upgrade state for this weapon table. GetUpgrade pulls out the level of one part
        // slot: 5 is muzzle, 3 is magazine and 2 is sight.
        long currentLevel = PlayerDataManager.GetWeaponState(tableName);

        // muzzle 5
        int level = PlayerDataManager.GetUpgrade(currentLevel, 5);
        WeaponData data = mWeaponTableData.GetUpdateWeaponData(5, level);
        bool isUpdate = mWeaponTableData.GetUpdatePartState(5);

        // The bullet origin defaults to muzzleParent even when no muzzle upgrade applies.
        GameObject muzzleParent = TransformUtil.FindChildGameObject(obj, "muzzleParent");
        if (muzzleParent != null)
        {
            m_weapon.SetBulletTransform(muzzleParent.transform);
        }

        // A part is swapped only when the table has data for that level and the part's update
        // state is on. The swap clears the slot's old children and seats the new prefab at the
        // slot origin.
        if (data != null && isUpdate)
        {
            string path = "WeaponUpdate/" + data.weaponName;

            GameObject prefab = Instantiate(Resources.Load(path)) as GameObject;

            DestoryChild(muzzleParent);

            prefab.transform.parent = muzzleParent.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localEulerAngles = Vector3.zero;
            prefab.transform.localScale = data.muzzleScale;

            Mesh mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
            if(mesh != null)
            {
                // The new bullet origin sits one mesh-length ahead along the muzzle's forward
                // axis. For example, a bounds depth of 0.3 puts it 0.3 units past muzzleParent.
                float lenght = mesh.bounds.size.z;
                
                GameObject bulletTransform = new GameObject();
                bulletTransform.transform.position = muzzleParent.transform.position + muzzleParent.transform.forward * lenght;
                bulletTransform.transform.rotation = muzzleParent.transform.rotation;
                // Parented beside muzzleParent, not under it, so a later
                // DestoryChild(muzzleParent) would not remove it.
                bulletTransform.transform.parent = muzzleParent.transform.parent;
                m_weapon.SetBulletTransform(bulletTransform.transform);
            }
        }

        // magazine 3
        level = PlayerDataManager.GetUpgrade(currentLevel, 3);
        // Same swap pattern for the magazine slot, without a bullet origin.
        data = mWeaponTableData.GetUpdateWeaponData(3, level);
        isUpdate = mWeaponTableData.GetUpdatePartState(3);
        
        if (data != null && isUpdate)
        {
            string path = "WeaponUpdate/" + data.weaponName;

            GameObject prefab = Instantiate(Resources.Load(path)) as GameObject;

            GameObject magazineParent = TransformUtil.FindChildGameObject(obj, "magazineParent");
            DestoryChild(magazineParent);

            prefab.transform.parent = magazineParent.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localEulerAngles = Vector3.zero;
        }

        // sight 2
        level = PlayerDataManager.GetUpgrade(currentLevel, 2);
        // Same swap pattern for the sight slot.
        data = mWeaponTableData.GetUpdateWeaponData(2, level);
        isUpdate = mWeaponTableData.GetUpdatePartState(2);

        if (data != null && isUpdate)
        {
            string path = "WeaponUpdate/" + data.weaponName;

            GameObject prefab = Instantiate(Resources.Load(path)) as GameObject;

            GameObject sightParent = TransformUtil.FindChildGameObject(obj, "sightParent");
            DestoryChild(sightParent);

            prefab.transform.parent = sightParent.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localEulerAngles = Vector3.zero;
        }

    }

    public void LastShowFinish()
    {
        // Undefine stops Update from reacting to touches.
        m_state = (int)State.Undefine;
        SetWeaponVisual(false);
    }

    public void LevelEnd()
    {
        // Hides the reticle, gun, hand, melee weapon and scope overlay, and freezes the state
        // machine. ScopeSight must be assigned.
        m_weapon.SightReticle.Alpha = 0f;
        SetWeaponVisual(false);
        SetNearWeaponVisual(false);
        m_state = (int)State.Undefine;
        ScopeSight.SetActiveRecursively(false);
    }

    public void LastShowStart()
    {
        // Shows the gun in its origin position without the reticle or scope. m_state is left
        // unchanged.
        m_weapon.SightReticle.Alpha = 0f;
        ScopeSight.SetActiveRecursively(false);
        SetWeaponVisual(true);
        Weapon.SetWeaponOriginPosition();
    }

    public void SetWeaponAnimStop()
    {
        Weapon.SetPlayAnimSpeed(0.0f);
    }

    public void SetWeaponIn()
    {
        // Returns the rig to Idle with the reticle fully visible and aiming cleared.
        SetWeaponVisual(true);
        m_state = (int)State.Idle;
        m_weapon.SightReticle.Alpha = 1f;
        m_weapon.IsAiming = false;
        m_weapon.SetCurrentState(Weapon.EventState.WeaponIn);
    }

    public void InitPlayer()
    {
        // Re-seats the gun and hand at the hip pose. SetWeaponIn then sets m_state to Idle.
        m_weapon.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;
        m_weapon.transform.localPosition = WeaponLocalPosition1;
        m_weapon.transform.localEulerAngles = WeaponLocalEuler1;
        
        m_hand.mHand.transform.parent = SingletonUnity<PlayerCamera>.Instance.transform;
        m_hand.mHand.transform.position = m_weapon.transform.position;
        m_hand.AttachToWeapon(m_weapon.gameObject);
        
        SetWeaponVisual(true);
        SetWeaponIn();
    }

    /// <summary>
    /// Duration in seconds of the current transition. It is also the clamp limit for m_curTime.
    /// </summary>
    private float m_stateLastTime = 0.5f;

    public void StartAttack()
    {
        IsAttacking = true;
    }

    public void AttackChangeSightTurnState(float stateLastTime)
    {
        // When aiming is settled or zooming out, this starts a new zoom-out with the given time.
        // When aiming is still zooming in, it only stores the time, and the attack branch of
        // UpdateIdleToSight then reverses with that stored duration, because IsAttacking is set
        // below.
        if (m_weapon.IsAiming == true && m_state != (int)State.IdleToSight)
        {
            SightToIdle(stateLastTime);
        }
        else if (m_weapon.IsAiming == true)
        {
            m_stateLastTime = stateLastTime;
        }
        IsAttacking = true;
    }
    
    public void FinishAttackState()
    {
        IsAttacking = false;
    }

    public void ChangeSightTurnState()
    {
        // A negative time makes SightToIdle use the weapon's animTime.
        SightToIdle(-1);
    }

    public void ReturnToSight()
    {
        // Aiming resumes only while the level is Playing and no attack is in progress. A time of
        // -1 falls back to the weapon's animTime.
        if(SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.CurrentLeveState == LevelManager.LevelState.Playing && !IsAttacking)
            IdleToSight(-1.0f);
    }

    public void ReturnToSight(float changeTime)
    {
        if (SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.CurrentLeveState == LevelManager.LevelState.Playing && !IsAttacking)
            IdleToSight(changeTime);
    }

    /// <summary>
    /// A negative time means the weapon's animTime is used. The Drink prop halves it, so 0.4
    /// becomes 0.2 seconds. Weapon.IsAiming is set here and cleared every frame by
    /// UpdateSightToIdle.
    /// </summary>
    public void IdleToSight(float stateLastTime)
    {
        m_curTime = 0.0f;

        m_stateLastTime = stateLastTime;
        if (stateLastTime < 0)
        {
            m_stateLastTime = m_weapon.WeaponData.animTime;
        }

        if (IsUseProp(PropType.Drink))
        {
            m_stateLastTime *= 0.5f;
        }
        
        m_weapon.IsAiming = true;

        // Stops the current weapon animation before the blend starts.
        m_weapon.StopAnim();

        startAmout = 1.0f;
        endAmount = Mathf.Min(m_weapon.Sight.Power, 1.5f);

        m_state = (int)State.IdleToSight;

        // The blend runs from 0 (hip) to 1 (aim).
        m_soomAmount = 0;
        m_tempStartAmount = 0;
        m_tempEndAmount = 1.0f;
    }

    /// <summary>
    /// Runs each frame in IdleToSight. m_changeState allows one reversal per transition and returns
    /// to 0 when the zoom-in completes.
    /// </summary>
    public void UpdateIdleToSight()
    {
        // change sight to idle
        if(m_isAttack && m_changeState == 0)
        {
            m_changeState ++;
            m_state = (int)State.SightToIdle;
            // UpdateSightToIdle outputs 1 minus its blend, so starting from 1 minus the current
            // amount lets the way back begin at the current zoom. For example, a zoom of 0.3 gives
            // a start of 0.7.
            m_tempStartAmount = 1 - m_soomAmount;
            m_tempEndAmount = 1.0f;
            m_curTime = 0;
            return;
        }
        else if (m_touchEvent == TouchEvent.Sight && m_changeState == 0)
        {
            m_changeState++;
            m_state = (int)State.SightToIdle;
            m_tempStartAmount = 1 - m_soomAmount;
            m_tempEndAmount = 1.0f;
            // The way back takes as long as the zoom-in had already run. m_curTime is reset only
            // after it has been copied.
            m_stateLastTime = m_curTime;
            m_curTime = 0;
            return;
        }

        m_curTime += Time.deltaTime;

        if (m_curTime > m_stateLastTime)
        {
            m_curTime = m_stateLastTime;
        }

        // The zero-duration guard jumps straight to the end. For example, a duration of 0.4 with
        // m_curTime at 0.1 gives a ratio of 0.25.
        m_soomAmount = MathUtil.SmoothLerpTo(m_tempStartAmount, m_tempEndAmount, m_stateLastTime > 0 ? m_curTime / m_stateLastTime : 1.0f);

        m_weapon.transform.localPosition = Vector3.Lerp(WeaponLocalPosition1, WeaponLocalPosition2, m_soomAmount);

        m_weapon.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(WeaponLocalEuler1), Quaternion.Euler(WeaponLocalEuler2), m_soomAmount);

        m_weapon.Sight.SetZoomAmount(m_soomAmount, m_weapon.SightType != Sight.SightType.Scope);

        // The reticle fades as the zoom rises. For example, an amount of 0.25 gives an alpha of
        // 0.75.
        m_weapon.SightReticle.Alpha = 1.0f - m_soomAmount;

        // On completion, scope sights switch to the ScopeSight overlay and hide the gun. The
        // camera shakes only without the Drink prop, and the state becomes Sight.
        if (m_curTime >= m_stateLastTime)
        {
            m_changeState = 0;
            if (m_weapon.SightType == Sight.SightType.Scope)
            {
                NGUITools.SetActive(ScopeSight, true);
                SetWeaponVisual(false);
            }
            
            if (!IsUseProp(PropType.Drink))
            {
                SingletonUnity<PlayerCamera>.Instance.Shake = m_weapon.WeaponData.Shake;
            }

            m_state = (int)State.Sight;
            m_weapon.Sight.SetToSight();
        }
    }

    /// <summary>
    /// Also callable from outside the update loop. It restarts the blend from full aim, because
    /// UpdateSightToIdle inverts a blend that runs from 0 to 1.
    /// </summary>
    public void SightToIdle(float stateLastTime)
    {
        m_tempStartAmount = 0;
        m_tempEndAmount = 1.0f;
        m_soomAmount = 0;

        m_curTime = 0.0f;

        m_stateLastTime = stateLastTime;
        if (stateLastTime < 0)
        {
            m_stateLastTime = m_weapon.WeaponData.animTime;
        }

        // A non-positive animTime falls back to 0.4 s. Drink is applied afterwards, so the result
        // is 0.2 s.
        if (m_stateLastTime <= 0)
        {
            Debug.LogWarning("sight to idle Data erro!!!");
            m_stateLastTime = 0.4f;
        }
        if (IsUseProp(PropType.Drink))
        {
            m_stateLastTime *= 0.5f;
        }

        m_weapon.Sight.SetToIdle();
        // Scope sights take down the overlay, show the gun again and reset the FOV before the
        // zoom-out starts.
        if (m_weapon.SightType == Sight.SightType.Scope)
        {
            ScopeSight.SetActiveRecursively(false);
            SetWeaponVisual(true);
            SingletonUnity<PlayerCamera>.Instance.SetFovFromPower(1.0f);
        }

        SingletonUnity<PlayerCamera>.Instance.Shake = 0.0f;
        m_state = (int)State.SightToIdle;
    }

    /// <summary>
    /// Runs each frame in SightToIdle. A Sight touch reverses into IdleToSight, using the elapsed
    /// time as the new duration.
    /// </summary>
    public void UpdateSightToIdle()
    {
        if (m_touchEvent == TouchEvent.Sight && m_changeState == 0)
        {
            m_changeState++;
            m_state = (int)State.IdleToSight;
            // UpdateIdleToSight does not invert, so the move in starts where this one stopped.
            m_tempStartAmount = m_soomAmount;
            m_tempEndAmount = 1.0f;
            m_stateLastTime = m_curTime;
            m_curTime = 0;
            return;
        }

        m_curTime += Time.deltaTime;

        if (m_curTime > m_stateLastTime)
        {
            m_curTime = m_stateLastTime;
        }

        // The output is inverted, so m_soomAmount falls from its start value toward 0 (hip pose).
        m_soomAmount = 1.0f - MathUtil.SmoothLerpTo(m_tempStartAmount, m_tempEndAmount, m_stateLastTime > 0 ? m_curTime / m_stateLastTime : 1.0f);
        m_weapon.transform.localPosition = Vector3.Lerp(WeaponLocalPosition1, WeaponLocalPosition2, m_soomAmount);

        m_weapon.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(WeaponLocalEuler1), Quaternion.Euler(WeaponLocalEuler2), m_soomAmount);

        m_weapon.Sight.SetZoomAmount(m_soomAmount, m_weapon.SightType != Sight.SightType.Scope);

        m_weapon.SightReticle.Alpha = 1.0f - m_soomAmount;

        if (m_curTime >= m_stateLastTime)
        {
            m_changeState = 0;
            // On completion, the camera FOV returns to power 1 and the state becomes Idle.
            SingletonUnity<PlayerCamera>.Instance.SetFovFromPower(1.0f);
            m_state = (int)State.Idle;
        }

        m_weapon.IsAiming = false;
    }

    void Update()
    {
        // Idle handles all five touch events and moves the camera. Sight handles only Shoot, Sight
        // and Load. The transition states read the Sight touch inside their update methods.
        // Undefine handles nothing.
        switch (m_state)
        {
            case (int)State.Idle:
                switch (m_touchEvent)
                {
                    case TouchEvent.Shoot:
                        m_weapon.SetCurrentState(Weapon.EventState.Shoot);
                        break;

                    case TouchEvent.Sight:
                        // A Sight touch starts aiming only when the weapon is idle; otherwise the
                        // touch is dropped this frame.
                        if (m_weapon.IsIdle)
                        {
                            IdleToSight(-1);
                        }
                        break;

                    case TouchEvent.Load:
                        m_weapon.SetCurrentState(Weapon.EventState.Load);
                        break;

                    case TouchEvent.WalkOne:
                        if(!IsMotionMode)
                            m_weapon.SetCurrentState(Weapon.EventState.WalkOne);
                        break;
                    case TouchEvent.WalkTwo:
                        if(!IsMotionMode)
                            m_weapon.SetCurrentState(Weapon.EventState.WalkTwo);
                        break;
                }
                // Camera movement needs camera use enabled and a game mode that is not a motion
                // mode.
                if (m_isUseCamera && !IsMotionMode)
                {
                    SingletonUnity<PlayerCamera>.Instance.Move(MoveDirection);
                }

                break;
            case (int)State.Sight:
                switch (m_touchEvent)
                {
                    case TouchEvent.Shoot:
                        m_weapon.SetCurrentState(Weapon.EventState.Shoot);
                        break;
                    case TouchEvent.Sight:
                        if (m_weapon.IsIdle == true)
                        {
                            SightToIdle(-1);
                        }
                        break;
                    case TouchEvent.Load:
                        m_weapon.SetCurrentState(Weapon.EventState.Load);
                        break;
                }
                break;
            case (int)State.IdleToSight:
                UpdateIdleToSight();
                break;
            case (int)State.SightToIdle:
                UpdateSightToIdle();
                break;
        }

        // Each touch event lives for exactly one Update.
        m_touchEvent = TouchEvent.None;
    }

    public bool IsMotionMode
    {
        get
        {
            // False when no level data was loaded.
            return m_levelData != null && (m_levelData.gameMode == LevelData.GameMode.Motion_Hunt_Mode || m_levelData.gameMode == LevelData.GameMode.Motion_Wave_Mode);
        }
    }

    public bool CanMoveBackward
    {
        // Needs a camera, camera use enabled and the camera's own permission.
        get { return m_camera != null && m_camera.CanMoveBackward && m_isUseCamera; }
    }

    public bool CanMoveForward
    {
        get { return m_camera != null && m_camera.CanMoveForward && m_isUseCamera; }
    }

    /// <summary>
    /// Time elapsed in the current transition, clamped to m_stateLastTime.
    /// </summary>
    private float m_curTime = 0.0f;

    private float startAmout = 1.0f;
    private float endAmount = 1.0f;


    /// <summary>
    /// 0 allows a reversal of the current transition, and 1 means one reversal has already
    /// happened.
    /// </summary>
    private int m_changeState = 0;

    /// <summary>
    /// Zoom blend amount, where 0 is the hip pose and 1 is the full aim pose.
    /// </summary>
    private float m_soomAmount = 0.0f;
    private float m_targetAmount = 3.0f;

    /// <summary>
    /// Endpoints of the current transition's smooth blend.
    /// </summary>
    private float m_tempStartAmount = 0;
    private float m_tempEndAmount = 1;
}
