/*
 * Runs one hunted animal: Awake builds a state machine whose states are keyed by AnimalState
 * values, and Update then runs the hit overlay, the state machine and the movement step each
 * frame, in that order. States start movement through AnimGo or SettingMovePar, which install a
 * Navigation and speed limits and clear isStopped. UpdateAnimPositon then blends navigation and
 * adjustor steering, turns with a limited turn rate, moves forward, snaps to the ground and tilts
 * to the slope. A weapon ray is tested through DoMoreDetect, which gives one HitResult per body
 * part. NotifyHit turns those results into a ShotInfo with damage, score and kill flag, and
 * ProcessingHit then applies the death or hit reaction. Recycle resets a pooled instance, and the
 * static helpers walk the shared Animal.List.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Animal.List, which isCanStartAttack and SettingBoundEnable walk, is reached through
/// ListedUnity&lt;Animal&gt;. Awake and OnDestroy call the base versions first.
/// </summary>
public class Animal : ListedUnity<Animal> {
    /// <summary>
    /// Fallback hit shapes for DoMoreDetect. They are tested only when no skinned helper reports a
    /// hit, and the first one hit gives a single result named "Anlter".
    /// </summary>
    public Collider[] antlerColliderArray;
    public Renderer BodyRender;
    public Transform HeadTransform;
    public StateMachine<Animal> StateMachine { get { return stateMachine; } }
    public int RegionIndex { get { return regionIndex; } set { regionIndex = value; } }
    public Vector3 Velocity { get { return velocity; } }
    /// <summary>
    /// Checks every recorded shot, killing or not, for a part named exactly "Leg". StartAttack will
    /// not start a charge once this is true.
    /// </summary>
    public bool IsLegHit { get { foreach (ShotInfo shotInfo in shotInfos) { if (shotInfo.bodyData.BodyName.CompareTo("Leg") == 0) return true; } return false; } }
    public bool SyncAnimSpeed { get { return syncAnimSpeed; } set { syncAnimSpeed = value; } }
    public AnimalAudioData AnimalAudioData { get { return animalAudioData; } set { animalAudioData = value; } }
    /// <summary>
    /// Null until SettingMovePar has installed a navigation.
    /// </summary>
    public Node TargetNode { get { if (Navigation != null) return Navigation.TargetNode; return null; } }
    public AnimalData AnimalData { get { return animalData; } }
    public FSMState<Animal> CurrentState { get { return stateMachine.CurrentState; } }
    public AnimationType CurrentAnimType { get { return currentAnimType; } }
    public float SpawnTime { get { return spawnTime; } }
    public float DeathTime { get { return deathTime; } }
    public float Health { get { return health; } }
    public float MaxHealth { get { return maxHealth; } set { maxHealth = value; } }
    /// <summary>
    /// Clamped to 0..1, so overkill reads 0. For example, health 30 of 120 gives 0.25.
    /// </summary>
    public float HealthRatio { get { return Mathf.Clamp01(health / maxHealth); } }
    /// <summary>
    /// False when no GameManger exists, so it can be read in scenes without a player.
    /// </summary>
    public bool IsPlayerAiming { get { if (SingletonDontDestoryUnity<GameManger>.IsCreated) { return SingletonDontDestoryUnity<GameManger>.Instance.Player.Weapon.IsAiming; } return false; } }
    /// <summary>
    /// Also true after SetGameEnd, because IsAttacking includes isGameEnd.
    /// </summary>
    public bool IsChargingOrAttacking { get { return IsAttacking || stateMachine.CurrentId == (int)Animal.AnimalState.AttackRun; } }
    public bool IsFleeing { get { return stateMachine.CurrentId == (int)Animal.AnimalState.Flee; } }
    /// <summary>
    /// State 7 is Attack. isGameEnd is set by SetGameEnd.
    /// </summary>
    public bool IsAttacking { get { return stateMachine.CurrentId == (int)Animal.AnimalState.Attack || isGameEnd; } }
    public Collider BoundCollider { get { return boundCollider; } }
    /// <summary>
    /// Reads currentAnimState without a null check, so PlayAnim must have succeeded first.
    /// GetAnimLength() is the checked form and also divides by playback speed.
    /// </summary>
    public float CurrentAnimLength { get { return currentAnimState.length; } }
    public AnimationState CurrentAnimState { get { return currentAnimState; } }
    public bool IsAlive { get { return isAlive; } set { isAlive = value; } }
    public float HalfWidth { get { return halfWidth; } set { halfWidth = value; } }
    public float HalfHeight { get { return halfHeight; } set { halfHeight = value; } }
    public bool IsStopped { get { return isStopped; } set { isStopped = value; } }
    public bool HasWalked { get { return hasWalked; } set { hasWalked = value; } }
    public Node CurrentNode { get { return currentNode; } }
    public float Radius { get { return radius; } set { radius = value; } }
    public bool Boolean_9 { get { return bool_7; } set { bool_7 = value; } }
    public bool IsBraking { get { return isBraking; } set { isBraking = value; } }
    public float Speed { get { return speed; } set { speed = value; } }
    public float NormalSpeed { get { return normalSpeed; } set { normalSpeed = value; } }
    public float Acceleration { get { return acceleration; } set { acceleration = value; } }
    public float Deceleration { get { return deceleration; } set { deceleration = value; } }
    public float MaxSpeed { get { return maxSpeed; } set { maxSpeed = value; } }
    public float MinSpeed { get { return minSpeed; } set { minSpeed = value; } }
    public float TurnSpeed { get { return turnSpeed; } set { turnSpeed = value; } }
    /// <summary>
    /// The setter writes only the yaw and keeps the pitch that InitGround or UpdateGround put into
    /// x.
    /// </summary>
    public float Heading { get { return MathUtil.WrapDegrees(transform.eulerAngles.y); } set { Vector3 r = transform.eulerAngles; r.y = value; transform.eulerAngles = r; } }
    public float TurnAcceleration { get { return turnAcceleration; } set { turnAcceleration = value; } }
    /// <summary>
    /// The setter builds a flat vector with height 0, so assigning it also flattens the pitch until
    /// the next ground update tilts the body again.
    /// </summary>
    public VectorXZ Forward { get { return transform.forward; } set { transform.forward = value.toVector3(0); } }
    public Navigation Navigation { get { return navigation; } }
    public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
    /// <summary>
    /// Point halfHeight above the pivot. The pivot is the ground point after InitGround or
    /// UpdateGround.
    /// </summary>
    public Vector3 CenterPosition { get { return transform.position + Vector3.up * halfHeight; } }

    /// <summary>
    /// The int values are the ids under which Awake registers states, from Idle 0 to Stun 10.
    /// Fish_Swim (11) has no state registered in Awake, and Count is 12.
    /// </summary>
    public enum AnimalState : int { 
        Idle = 0,
        Walk,
        Alert,
        Flee,
        Hit,
        Die,
        AttackRun,
        Attack,
        Bird_Fly,
        Bird_Die,
        Stun,
        Fish_Swim,
        Count
    }
    /// <summary>
    /// One entry per distinct part name. The name comes from the texture region under the hit,
    /// "Body" for birds or "Anlter" for the antler colliders.
    /// </summary>
    public class HitResult {
        public string partName;
        public SkinnedCollisionHelper.HitInfo hitInfo;
    }
    /// <summary>
    /// One record per registered hit, appended to shotInfos so the last entry is the newest. damage
    /// is the largest per-part damage of the shot, not a sum.
    /// </summary>
    public class ShotInfo {
        public float damage;
        public BodyData bodyData;
        public float time;
        public bool isInfrared;
        public float score;
        public bool isKill;
        public List<HitResult> hitResults;
    }
    public int GetHitInfo() {
        return 0;
    }

    public Animation Animation { get { return cachedAnimation; } }
    /// <summary>
    /// Returns a pooled animal to a fresh state. Coroutines stop, so a pending RecyleNearKillAnimal
    /// is cancelled, and the bound collider is disabled. isStopped is set, so nothing moves until
    /// SettingMovePar runs again, and the shot history is cleared. Only deer are grounded and put
    /// back into Idle here, and other types keep whatever state their machine is in.
    /// </summary>
    public void Recycle() {
        StopAllCoroutines();
        bool_1 = false;
        isStopped = true;
        boundCollider.isTrigger = true;
        boundCollider.enabled = false;
        vectorXZ_0 = VectorXZ.zero;
        // The float.MaxValue sentinel makes the next ground update set the pitch straight to the
        // slope angle instead of smoothing toward it from an old value.
        pitch = float.MaxValue;
        float_1 = 0;
        float_2 = 5;
        hasWalked = false;
        velocity = Vector3.zero;
        // A zero prePosition tells UpdateSpeed that there is no previous sample, so the first
        // velocity after reuse is zero instead of a jump from the old position.
        prePosition = Vector3.zero;
        isShowCaseAnimal = false;
        isAlive = true;
        trailingHealth = 1f;
        spawnTime = Time.time;
        deathTime = 0f;
        AttackPlayer = false;
        IsBraking = false;
        isGameEnd = false;
        isStartLastShow = false;
        SyncAnimSpeed = false;
        shotInfos.Clear();
        gameObject.active = true;
        // Registers the shadow and loops the heartbeat clip again, unless the performance level is
        // Low.
        InitView();
        if (AnimalData.animalType == AnimalData.AnimalType.Deer) {
            InitGround();
            stateMachine.SetState((int)Animal.AnimalState.Idle);
        }
        if (DisplayGameObject != null) {
            DisplayGameObject.active = true;
        }
        prePosition = Vector3.zero;
        // If the scene is currently in infrared view, the reused animal's InfraredManager is
        // switched into infrared as well.
        if (ViewManager.IsCreated && ViewManager.Instance.ViewMode == InfraredManager.ViewMode.Infrared) {
            InfraredManager temp = GetComponent<InfraredManager>();
            if (temp != null) {
                temp.SetInfrared(true);
            }
        }
    }
    /// <summary>
    /// Health comes from the animal data for the current level's OrgameName, and health and
    /// maxHealth start equal. A scale other than 1 multiplies the current radius and half sizes.
    /// For example, scale 2 turns radius 0.8 into 1.6, and a second call on the same instance
    /// multiplies again.
    /// </summary>
    public void SetAnimalData(AnimalData data) {
        animalData = data;
        AnimalAudioData = DataManager.GetAnimalAudioData(data.AnimalAudioName);
        LevelData levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
        maxHealth = health = animalData.GetAnimalHealth(levelData.OrgameName);
        RegionIndex = 0;
        float scale = animalData.scale;
        if (scale != 1.0f) {
            transform.localScale = new Vector3(scale,scale,scale);
            radius *= scale;
            halfHeight *= scale;
            halfWidth *= scale;
        }
    }

    /// <summary>
    /// attackPlayerValue 100 forces an attack as long as both values are above -1. Otherwise the
    /// chance is attackPlayerValue × attackChance out of 10000, because Random.Range(0, 10000)
    /// never returns 10000. For example, 50 and 40 give 2000 in 10000, which is 20%.
    /// </summary>
    public void InitAttackPlayer() {
        int tempInt = UnityEngine.Random.Range(0, 100);
        AttackPlayer = false;
        if (levelManager.LevelData.attackPlayerValue > -1 && AnimalData.attackChance > -1) {
            if (levelManager.LevelData.attackPlayerValue == 100) {
                AttackPlayer = true;
            } else if (UnityEngine.Random.Range(0, 10000) < levelManager.LevelData.attackPlayerValue * AnimalData.attackChance) {
                AttackPlayer = true;
            }
        }
    }
    /// <summary>
    /// The overlay prefab must contain AnimHealth and AnimText with the named children, because the
    /// Find results are used without checks. Both parts start hidden and the trailing bar starts
    /// full.
    /// </summary>
    public void SetAnimaPlay(GameObject go) {
        if (go == null) return;
        displayTransform = go.transform;
        healthTransform = go.transform.Find("AnimHealth");
        healthObject = healthTransform.gameObject;
        textTransform = go.transform.Find("AnimText");
        textObject = textTransform.gameObject;
        healthSlider = healthTransform.FindChild("AnimHealthFgOne").GetComponent<UISlider>();
        trailingHealthSlider = healthTransform.FindChild("AnimHealthFgTwo").GetComponent<UISlider>();
        bodyLabel = textTransform.FindChild("AnimBodyText").GetComponent<UILabel>();
        valueLabel = textTransform.FindChild("AnimValue").GetComponent<UILabel>();
        healthObject.SetActiveRecursively(false);
        textObject.SetActiveRecursively(false);
        trailingHealth = 1;
    }
    /// <summary>
    /// Called every frame from Update. Passing IsAlive makes a living animal show only non-killing
    /// shots. A dead one shows its last shot of any kind, but with the health bar hidden.
    /// </summary>
    public void UpdateAnimInfo() {
        ShotInfo temp = GetLastShotInfo(IsAlive);
        // Health bar and hit label stay visible for 3 seconds after the most recent shot. When
        // IsAlive is set, only shots that did not kill count.
        if (temp != null && temp.time + 3f > Time.time) {
            // AnimHealth
            if (IsAlive) {
                // Active state is checked first, so SetActiveRecursively runs only when visibility
                // really changes.
                if (healthObject.active == false) {
                    healthObject.SetActiveRecursively(true);
                }
            } else {
                if (healthObject.active == true) {
                    healthObject.SetActiveRecursively(false);
                }
            }
            // A shot that did no damage leaves health at maxHealth, and then both bars are left as
            // they are.
            if (health != maxHealth) {
                if (IsAlive) {
                    float value = Mathf.Clamp01(health / maxHealth);
                    healthSlider.value = value;
                    if (value < trailingHealth) {
                        // The trailing bar drains at 0.25 of full health per second and stops at
                        // the current value. For example, dropping from 1.0 to 0.6 takes 1.6
                        // seconds, but it only moves inside the 3-second window.
                        trailingHealth -= Time.deltaTime * 0.25f;
                        if (trailingHealth < value) {
                            trailingHealth = value;
                        }
                        trailingHealthSlider.value = trailingHealth;
                    }
                }
            }

            // AnimText
            if (textObject.active == false) {
                textObject.SetActiveRecursively(true);
            }
            // The label shows the part name of the shot chosen above.
            bodyLabel.text = temp.bodyData.BodyName;
            // The overlay follows the animal only while it is shown, so a hidden overlay costs no
            // projection.
            UpdateDisplayPosition();
        } else {
            // AnimText
            if (textObject.active == true) {
                textObject.SetActiveRecursively(false);
            }
            // AnimHealth
            if (healthObject.active == true) {
                healthObject.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Projects a point above the animal onto the screen, then places the overlay at the matching
    /// spot in the UI camera's world at depth -4. The health bar also shrinks with distance.
    /// </summary>
    public void UpdateDisplayPosition() {
        Vector3 anchor = this.Position;
        // The anchor is raised to twice halfHeight above the feet, so it sits over the body.
        anchor.y = anchor.y + this.halfHeight * 2f;
        // Screen coordinates come from the player camera, while placement uses
        // UICamera.mainCamera, so the two cameras can differ in size.
        Camera camera = SingletonUnity<PlayerCamera>.Instance.camera;
        Vector3 screenPoint = camera.WorldToScreenPoint(anchor);
        // Full size within 6 units of depth, then shrinking in inverse proportion. For example, at
        // 12 units the scale is 0.5 and at 24 units it is 0.25.
        float single = Mathf.Clamp01(6f / screenPoint.z);
        float pixelWidth = camera.pixelWidth / 2f;
        float pixelHeight = camera.pixelHeight / 2f;
        // Dividing by half the pixel size and subtracting 1 maps the screen to -1..1. For example,
        // x at three quarters of the width gives 0.5.
        Vector2 viewportPoint = new Vector2(screenPoint.x / pixelWidth - 1f, screenPoint.y / pixelHeight - 1f);
        // An orthographic camera shows orthographicSize units above and below its centre, and
        // aspect times that to each side. That maps -1..1 onto its visible edges.
        Vector2 uiPoint = new Vector2(viewportPoint.x * UICamera.mainCamera.orthographicSize * UICamera.mainCamera.aspect, viewportPoint.y * UICamera.mainCamera.orthographicSize);
        this.displayTransform.position = new Vector3(uiPoint.x, uiPoint.y, -4f);
        this.healthTransform.localScale = Vector3.one * single;
    }

    /// <summary>
    /// Must run after GameManger exists, because levelManager is read from it here. The skinned
    /// collision helpers gathered from the children are what DoMoreDetect tests.
    /// </summary>
    public override void Awake() {
        base.Awake();

        boundCollider = GetComponent<SphereCollider>();
        boundCollider.isTrigger = true;
        // The bound collider stays disabled until SettingBoundEnable turns colliders on for all
        // animals.
        boundCollider.enabled = false;

        // Three steering slots. SetAdjustor fills them and CalcuDirection sums the ones that are
        // not null.
        adjustors = new Adjustor[3];

        cachedAnimation = animation;
        // Capacity 11 matches the 11 AddState calls below, and each state is keyed by its
        // AnimalState value.
        stateMachine = new StateMachine<Animal>(this, 11);
        stateMachine.AddState(new Idle(this), (int)Animal.AnimalState.Idle);
        stateMachine.AddState(new Walk(this), (int)Animal.AnimalState.Walk);
        stateMachine.AddState(new Vigilance(this), (int)Animal.AnimalState.Alert);
        stateMachine.AddState(new Flee(this), (int)Animal.AnimalState.Flee);
        stateMachine.AddState(new Hit(this), (int)Animal.AnimalState.Hit);
        stateMachine.AddState(new Die(this), (int)Animal.AnimalState.Die);
        stateMachine.AddState(new AttackRun(this), (int)Animal.AnimalState.AttackRun);
        stateMachine.AddState(new Attack(this), (int)Animal.AnimalState.Attack);
        stateMachine.AddState(new BirdFly(this), (int)Animal.AnimalState.Bird_Fly);
        stateMachine.AddState(new BirdDie(this), (int)Animal.AnimalState.Bird_Die);
        stateMachine.AddState(new Stun(this), (int)Animal.AnimalState.Stun);
        spawnTime = Time.time;
        levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        skinnedCollisionHelpers = GetComponentsInChildren<SkinnedCollisionHelper>();
    }

    public void InitBodyRender() {

    }
    /// <summary>
    /// Low performance skips both the shadow registration and the heartbeat loop. Birds get
    /// neither.
    /// </summary>
    public void InitView() {
        if(Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() ==PerformanceManager.PerformanceLevel.Low)
        {
            return;
        }

        if (ViewManager.IsCreated && animalData.animalType != AnimalData.AnimalType.Bird) {
            ViewManager.Instance.RegisterAnimalShadow(this);
        }
        if (animalData.animalType != AnimalData.AnimalType.Bird) {
            AnimationState temp = animation["Breathe_Heartbeat"];
            if (temp != null) {
                temp.wrapMode = WrapMode.Loop;
                // The heartbeat plays on layer 12, and Play stops only clips on the same layer, so
                // the clips PlayAnim starts on the default layer and this loop keep running
                // together.
                temp.layer = 12;
                animation.Play("Breathe_Heartbeat");
            }
        }
    }
    /// <summary>
    /// Runs after Awake. The display overlay is created here. If Recycle or a caller has already
    /// set a state, mCurrentId is no longer -1 and grounding plus Idle are skipped.
    /// </summary>
    private void Start() {
        InitView();
        InitDisplay();
        prePosition = Vector3.zero;
        if (stateMachine.mCurrentId == -1) {
            InitGround();
            stateMachine.SetState((int)Animal.AnimalState.Idle);
        }
        isStarted = true;
    }

    /// <summary>
    /// The overlay is parented under the UI root and not under the animal, so it has to be hidden
    /// by hand when the animal is disabled.
    /// </summary>
    private void OnDisable() {
        if (DisplayGameObject != null) {
            DisplayGameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Loads the "AnimDisplay" prefab from Resources and parents it under the first UIRoot.
    /// </summary>
    public void InitDisplay() {
        DisplayGameObject = Instantiate(Resources.Load("AnimDisplay")) as GameObject;
        DisplayGameObject.transform.parent = UIRoot.list[0].gameObject.transform;
        // Reparenting keeps the world scale, so localScale is reset to one to match the UI root's
        // scale.
        DisplayGameObject.transform.localScale = Vector3.one;
        if (DisplayGameObject != null) {
            SetAnimaPlay(DisplayGameObject);
        }
    }
    /// <summary>
    /// No charge after a leg hit, after death or once the game has ended. Otherwise the state
    /// machine goes to AttackRun.
    /// </summary>
    public void StartAttack() {
        if (!IsLegHit && IsAlive && !isGameEnd) {
            stateMachine.SetState((int)Animal.AnimalState.AttackRun);
        }
    }
    /// <summary>
    /// Dead animals are left alone, so only living ones report IsAttacking afterwards.
    /// </summary>
    public void SetGameEnd() {
        if (!IsAlive) {
            return;
        }
        isGameEnd = true;
    }
    /// <summary>
    /// fleeMode and fleeFrom are passed as arguments to the Flee state's entry.
    /// </summary>
    public void Flee(int fleeMode, VectorXZ fleeFrom) {
        stateMachine.SetState((int)Animal.AnimalState.Flee, fleeMode, fleeFrom);
    }
    public void Fly() {
        stateMachine.SetState((int)Animal.AnimalState.Bird_Fly);
    }
    /// <summary>
    /// Events 0 and 2 in Hunt_Mode set LevelProcess to 1 the first time they arrive, and also start
    /// the running music unless the last-shot show is playing. The check on LevelProcess keeps that
    /// to once per level. Every event, these included, then goes to the state machine.
    /// </summary>
    public void Notify(int eventId, params object[] args) {
        if (eventId == 0 || eventId == 2) {
            if (levelManager.LevelProcess != 1f) {
                if (levelManager.LevelData.gameMode == LevelData.GameMode.Hunt_Mode) {
                    if (!SingletonUnity<PlayerCamera>.Instance.IsDoingLastShow()) {
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Bgm_Animal_Run1, true, 1f, 0f, 0f);
                    }
                    levelManager.LevelProcess = 1f;
                }
            }
        }
        stateMachine.Notify(eventId, args);
    }

    /// <summary>
    /// Returns false for an index past animNames instead of throwing, and otherwise true only when
    /// the Animation has a clip by that name.
    /// </summary>
    public bool HasAnim(AnimationType animationType) {
        int index = (int)animationType;
        if (index < animNames.Length) {
            return cachedAnimation[animNames[index]] != null;
        }
        return false;
    }

    /// <summary>
    /// The short overloads use ClampForever and a fade of -1. Any fade that is not positive plays
    /// at once with no crossfade.
    /// </summary>
    public AnimationState PlayAnim(AnimationType animationType) {
        return PlayAnim(animationType, WrapMode.ClampForever, -1f);
    }
    public AnimationState PlayAnim(AnimationType animationType, WrapMode wrapMode) {
        return PlayAnim(animationType, wrapMode, -1f);
    }
    public AnimationState PlayAnim(AnimationType animationType, float fadeLength) {
        return PlayAnim(animationType, WrapMode.ClampForever, fadeLength);
    }
    /// <summary>
    /// Also true when nothing has played yet. A ClampForever clip stays enabled at its last frame,
    /// so normalizedTime reaching 1 is what marks it finished.
    /// </summary>
    public bool IsAnimDone() {
        return currentAnimState == null || !currentAnimState.enabled || currentAnimState.normalizedTime >= 1.0f;
    }
    /// <summary>
    /// Raw clip length, not scaled by playback speed. Returns 0 when there is no Animation, the
    /// name is empty or the clip is missing. The type must index animNames, because this overload
    /// does no range check.
    /// </summary>
    public float GetAnimLength(AnimationType animationType) {
        string animName = animNames[(int)animationType];
        if (cachedAnimation != null && !string.IsNullOrEmpty(animName)) {
            AnimationState temp = cachedAnimation[animName];
            if (temp == null) {
                return 0.0f;
            }
            return temp.length;
        }
        return 0.0f;
    }
    /// <summary>
    /// Playback duration at the current speed. For example, a 2-second clip at speed 0.5 or -0.5
    /// lasts 4 seconds, and speed 0 gives infinity.
    /// </summary>
    public float GetAnimLength() {
        if (currentAnimState == null) {
            return 0.0f;
        }
        return currentAnimState.length / Mathf.Abs(currentAnimState.speed);
    }
    /// <summary>
    /// Does nothing before the first successful PlayAnim.
    /// </summary>
    public void SetPlayAnimSpeed(float speed) {
        if (currentAnimState != null) {
            currentAnimState.speed = speed;
        }
    }

    /// <summary>
    /// The animation type indexes animNames, so the order of that array must follow AnimationType.
    /// A missing clip logs an error, returns null and leaves the previous current state in place.
    /// </summary>
    public AnimationState PlayAnim(AnimationType animationType, WrapMode wrapMode, float fadeLength) {
        int index = (int)animationType;
        string animName = animNames[index];
        if (cachedAnimation == null) return null;
        AnimationState animationState = cachedAnimation[animName];
        if (animationState != null) {
            if (fadeLength > 0f) {
                cachedAnimation.CrossFade(animName, fadeLength);
            }
            else {
                cachedAnimation.Play(animName);
            }
            // Wrap mode, speed 1 and time 0 are applied after starting, so a reused clip restarts
            // from the start at normal speed. That also undoes any synced speed until
            // UpdateAnimSpeed runs next.
            animationState.wrapMode = wrapMode;
            animationState.speed = 1f;
            animationState.time = 0f;
            // IsAnimDone, SetPlayAnimSpeed, StartLastShow and StopForSeconds all act on this
            // recorded state.
            this.currentAnimState = animationState;
            this.currentAnimName = animName;
            this.currentAnimType = animationType;
        } else {
            Debug.LogError("no Animal animation " + this.animNames[index]);
        }
        return animationState;
    }

    /// <summary>
    /// Each AnimGo asks NavPath for a path from currentNode, either to an end state id or to a
    /// given node, with or without a region. On success it installs a NodeNavigation with
    /// SettingMovePar. On failure it returns false and the previous navigation stays.
    /// </summary>
    public bool AnimGo(int moveMode, int endState) {
        return AnimGo(moveMode, endState, VectorXZ.zero);
    }
    public bool AnimGo(int regionIndex, int moveMode, int endState) {
        return AnimGo(regionIndex, moveMode, endState, VectorXZ.zero);
    }
    /// <summary>
    /// The region form with an end state is the only one that returns false without logging.
    /// </summary>
    public bool AnimGo(int regionIndex, int moveMode, int endState, VectorXZ offset) {
        // The path's last node becomes the destination, and movement uses moveMode.
        Node[] arrayNode = NavPath.GetPath(regionIndex, currentNode, endState);
        if (arrayNode == null) {
            return false;
        }
        SettingMovePar(moveMode, new NodeNavigation(this, arrayNode, arrayNode[arrayNode.Length - 1], offset));
        return true;
    }
    public bool AnimGo(int moveMode, int endState, VectorXZ offset) {
        Node[] arrayNode = NavPath.GetPath(currentNode, endState);
        if (arrayNode == null) {
            Debug.LogError("No Path!!!!!!!");
            return false;
        }
        SettingMovePar(moveMode, new NodeNavigation(this, arrayNode, arrayNode[arrayNode.Length - 1], offset));
        return true;
    }

    public bool AnimGo(int moveMode, Node targetNode) {
        return AnimGo(moveMode, targetNode, VectorXZ.zero);
    }
    public bool AnimGo(int regionIndex, int moveMode, Node targetNode) {
        return AnimGo(regionIndex, moveMode, targetNode, VectorXZ.zero);
    }
    /// <summary>
    /// With an explicit target node, that node itself becomes the destination and not the path's
    /// last entry.
    /// </summary>
    public bool AnimGo(int regionIndex, int moveMode, Node targetNode, VectorXZ offset) {
        Node[] arrayNode = NavPath.GetPath(regionIndex, currentNode, targetNode);
        if (arrayNode == null) {
            Debug.LogWarning( " Set Node No Path!!!!!!!");
            return false;
        }
        SettingMovePar(moveMode, new NodeNavigation(this, arrayNode, targetNode, offset));
        return true;
    }
    public bool AnimGo(int moveMode, Node targetNode, VectorXZ offset) {
        Node[] arrayNode = NavPath.GetPath(currentNode, targetNode);
        if (arrayNode == null) {
            Debug.LogWarning( " level Node No Path!!!!!!!");
            return false;
        }
        SettingMovePar(moveMode, new NodeNavigation(this, arrayNode, targetNode, offset));
        return true;
    }
    /// <summary>
    /// Clearing all three slots leaves CalcuDirection with only the navigation's direction.
    /// </summary>
    public void SetAdjustorNull() {
        for (int i = 0; i < adjustors.Length; i++) {
            adjustors[i] = null;
        }
    }
    public void SetAdjustor(Adjustor[] newAdjustors) {
        // Copies at most as many entries as newAdjustors holds. More than 3 entries does not fit the
        // array set up in Awake.
        for (int i = 0; i < newAdjustors.Length; i++) {
            // Slots past newAdjustors.Length keep whatever they held before.
            adjustors[i] = newAdjustors[i];
        }
    }
    /// <summary>
    /// Mode 0 runs with MaxSpeed jittered ±10%, and mode 1 walks. Any other mode is a slow run at
    /// 0.6 scale with ±5% jitter and a start speed of 0.6 × MinSpeed. For example, run values 10
    /// and 4 give MaxSpeed 5.7–6.3, MinSpeed 2.4 and Speed 1.44. NormalSpeed is the reference for
    /// UpdateAnimSpeed, and clearing isStopped starts movement.
    /// </summary>
    public void SettingMovePar(int moveMode, Navigation newNavigation) {
        navigation = newNavigation;
        if (moveMode == 0) {
            MaxSpeed = animalData.maxSpeedRun * UnityEngine.Random.Range(0.90f, 1.10f);
            MinSpeed = animalData.minSpeedRun;
            Speed = MinSpeed;
            Acceleration = animalData.accSpeedRun;
            Deceleration = animalData.deccSpeedRun;
            TurnAcceleration = animalData.turnAccRun;
            NormalSpeed = MaxSpeed;
        } else if (moveMode == 1) {
            MaxSpeed = animalData.maxSpeedWalk;
            MinSpeed = animalData.minSpeedWalk;
            Speed = MinSpeed;
            Acceleration = animalData.accSpeedWalk;
            Deceleration = animalData.deccSpeedWalk;
            TurnAcceleration = animalData.turnAccWalk;
            NormalSpeed = MaxSpeed;
        } else {
            MaxSpeed = animalData.maxSpeedRun * UnityEngine.Random.Range(0.95f, 1.05f) * 0.6f;
            MinSpeed = animalData.minSpeedRun * 0.6f;
            Speed = MinSpeed * 0.6f;
            Acceleration = animalData.accSpeedRun * 0.6f;
            Deceleration = animalData.deccSpeedRun * 0.6f;
            TurnAcceleration = animalData.turnAccRun * 0.6f;
            NormalSpeed = MaxSpeed;
        }
        isStopped = false;
    }
    /// <summary>
    /// Same speed settings but keeps the current navigation. CalcuDirection reads that navigation
    /// every moving frame, so one must already be installed.
    /// </summary>
    public void SettingMovePar(int moveMode) {
        if(moveMode == 0)
        {
            MaxSpeed = animalData.maxSpeedRun * UnityEngine.Random.Range(0.90f, 1.10f);
            MinSpeed = animalData.minSpeedRun;
            Speed = MinSpeed;
            Acceleration = animalData.accSpeedRun;
            Deceleration = animalData.deccSpeedRun;
            TurnAcceleration = animalData.turnAccRun;
            NormalSpeed = MaxSpeed;
        }
        else if(moveMode == 1)
        {
            MaxSpeed = animalData.maxSpeedWalk;
            MinSpeed = animalData.minSpeedWalk;
            Speed = MinSpeed;
            Acceleration = animalData.accSpeedWalk;
            Deceleration = animalData.deccSpeedWalk;
            TurnAcceleration = animalData.turnAccWalk;
            NormalSpeed = MaxSpeed;
        }
        else
        {
            MaxSpeed = animalData.maxSpeedRun * UnityEngine.Random.Range(0.95f, 1.05f) * 0.6f;
            MinSpeed =  animalData.minSpeedRun * 0.6f;
            Speed = MinSpeed * 0.6f;
            Acceleration = animalData.accSpeedRun * 0.6f;
            Deceleration = animalData.deccSpeedRun * 0.6f;
            TurnAcceleration = animalData.turnAccRun * 0.6f;
            NormalSpeed = MaxSpeed;
        }
        isStopped = false;
    }

    /// <summary>
    /// Adds the navigation vector and every adjustor vector. For example, (1,0) and (0,1) sum to
    /// (1,1), whose sqrMagnitude 2 normalizes to about (0.707,0.707).
    /// </summary>
    VectorXZ CalcuDirection() {
        VectorXZ vectorXZ = navigation.CalculateDirection(this);
        for (int i = 0; i < adjustors.Length; i++) {
            if (adjustors[i] != null) {
                vectorXZ += adjustors[i].CalculateDirection(this);
            }
        }
        // The combined steering is scaled down only when sqrMagnitude exceeds 1, so weaker combined
        // steering keeps its length.
        if (vectorXZ.sqrMagnitude > 1f) {
            vectorXZ.Normalize();
        }
        return vectorXZ;
    }
    /// <summary>
    /// Moves Speed toward the target speed, rising by Acceleration per second or falling by
    /// deceleration per second. It is clamped at the target so it never overshoots.
    /// </summary>
    void UpdateSpeed(float targetSpeed, float deceleration) {
        if (targetSpeed > Speed) {
            Speed += Acceleration * Time.deltaTime;
            if (Speed > targetSpeed) {
                Speed = targetSpeed;
            }
        } else {
            // Also used when Speed already equals targetSpeed. The clamp then puts it straight
            // back, so Speed stays unchanged.
            Speed -= deceleration * Time.deltaTime;
            if (Speed < targetSpeed) {
                Speed = targetSpeed;
            }
        }
    }
    /// <summary>
    /// Returns false when the turn rate TurnSpeed is zero or points away from the target, so the
    /// caller accelerates toward the target.
    /// </summary>
    bool IsNeedChangeTurnAcc(float angle, float turnSpeed, float turnAcceleration, bool brake) {
        if (angle > 0f) {
            if (turnSpeed > 0f) {
                // Stopping-distance test: with turn rate v (turnSpeed), turn acceleration a
                // (turnAcceleration) and remaining angle d (angle), the turn can keep speeding up while
                // v² <= 2·a·d. For example, v=90, a=180, d=30 gives 8100 <= 10800, so it keeps
                // accelerating. Once the turn could no longer stop in time, or brake forces it,
                // this returns true and the caller brakes.
                if (turnSpeed * turnSpeed <= 2f * turnAcceleration * angle && !brake) {
                    return false;
                }
                return true;
            } else {
                return false;
            }
        } else if (angle < 0f) {
            if (turnSpeed < 0f) {
                // Mirror of the positive case with the angle negated. For example, v=-90, a=180,
                // angle -30 gives 8100 <= 10800, so it keeps accelerating.
                if (turnSpeed * turnSpeed <= 2f * turnAcceleration * -angle && !brake) {
                    return false;
                }
                return true;
            } else {
                return false;
            }
        } else {
            // A zero angle reports true, which asks for braking.
            return true;
        }
    }
    public void StopAnimalDebugAuto() {

    }
    IEnumerator StopForSeconds(float duration) {
        // Saves IsStopped and the clip speed, freezes both for duration seconds, then restores
        // them.
        bool wasStopped = IsStopped;
        IsStopped = true;
        float speed = 0f;
        if (CurrentAnimState != null) {
            speed = CurrentAnimState.speed;
            CurrentAnimState.speed = 0f;
        }
        yield return new WaitForSeconds(duration);
        IsStopped = wasStopped;
        if (CurrentAnimState != null) {
            CurrentAnimState.speed = speed;
        }

    }

    /// <summary>
    /// Changes TurnSpeed by TurnAcceleration per second toward the target, brakes at 0.9 of that
    /// rate when IsNeedChangeTurnAcc says so, then moves the heading. For example, heading 0,
    /// target 30, rate 0, acceleration 180 and dt 0.1 give rate 18 and heading 1.8.
    /// </summary>
    void AnimTurn(float heading, float targetHeading, bool brake) {
        float step;
        // angle is the signed shortest angle to the target heading. Its sign picks which way
        // TurnSpeed is pushed.
        float angle = MathUtil.WrapDegrees(targetHeading - heading);
        if (Mathf.Abs(angle) < float.Epsilon) {
            TurnSpeed = 0f;
        }
        else if (angle > 0) {
            if (IsNeedChangeTurnAcc(angle, TurnSpeed, TurnAcceleration, brake)) {
                step = TurnAcceleration * Time.deltaTime;
                // Braking uses 0.9 of the acceleration, so slowing a turn is a little gentler than
                // starting it.
                TurnSpeed -= step * 0.9f;
            }
            else {
                step = TurnAcceleration * Time.deltaTime;
                TurnSpeed += step;
            }
        }
        else if (!IsNeedChangeTurnAcc(angle, TurnSpeed, TurnAcceleration, brake)) {
            step = TurnAcceleration * Time.deltaTime;
            TurnSpeed -= step;
        }
        else {
            step = TurnAcceleration * Time.deltaTime;
            TurnSpeed += step * 0.9f;
        }
        // A rotation direction that flips or becomes zero after the step means the heading reached
        // or passed the target, so it snaps there and the turn rate resets to 0.
        float dirBefore = MathUtil.RotationDir(heading, targetHeading);
        heading += TurnSpeed * Time.deltaTime;
        if (MathUtil.RotationDir(heading, targetHeading) * dirBefore <= 0) {
            heading = targetHeading;
            TurnSpeed = 0f;
        }
        Heading = heading;
    }

    /// <summary>
    /// Birds skip all ray tests: one "Body" result is added without clearing the list, and true is
    /// returned. Other animals clear the list, test each skinned helper and name each hit by the
    /// texture region under it. The antler colliders are tried only when nothing else was hit.
    /// </summary>
    public bool DoMoreDetect(Ray ray, ref List<HitResult> hitResults) {
        int length = skinnedCollisionHelpers.Length;
        // The list is reused for each helper and cleared before each RayCast, so results from one
        // helper are not counted again.
        List<SkinnedCollisionHelper.HitInfo> hitInfos = new List<SkinnedCollisionHelper.HitInfo>();
        if (AnimalData.animalType == AnimalData.AnimalType.Bird) {

            HitResult current = new HitResult();
            current.partName = "Body";
            AddUniqList(hitResults, current);
            return true;
        }
        hitResults.Clear();
        for (int i = 0; i < length; i++) {
            SkinnedCollisionHelper helper = skinnedCollisionHelpers[i];
            hitInfos.Clear();
            if (helper.RayCast(ray, ref hitInfos)) {
                int length2 = hitInfos.Count;
                for (int j = 0; j < length2; j++) {
                    HitResult current = new HitResult();
                    string regionName = helper.FindRegionByTextureCoordinate(hitInfos[j].uv);
                    current.hitInfo = hitInfos[j];
                    current.partName = regionName;
                    AddUniqList(hitResults, current);
                }
            }
        }
        if (hitResults.Count == 0 && antlerColliderArray != null) {
            RaycastHit raycastHit;
            for (int num = 0; num < antlerColliderArray.Length; num++) {
                // Stops at the first antler collider hit, so at most one antler result is added.
                if (antlerColliderArray[num].Raycast(ray, out raycastHit, float.MaxValue)) {
                    HitResult current = new HitResult();
                    current.partName = "Anlter";
                    SkinnedCollisionHelper.HitInfo hitInfo = new SkinnedCollisionHelper.HitInfo();
                    hitInfo.distance = raycastHit.distance;
                    hitInfo.point = raycastHit.point;
                    current.hitInfo = hitInfo;
                    AddUniqList(hitResults, current);
                    break;
                }
            }
        }
        return hitResults.Count != 0;
    }
    /// <summary>
    /// Linear scan by part name. The first result for a part is kept and later ones are dropped,
    /// even if they are nearer. For example, two Body hits leave only the first one.
    /// </summary>
    void AddUniqList(List<HitResult> hitResults, HitResult hitResult) {
        int index = 0;
        int count = hitResults.Count;
        for (index = 0; index < count; index++) {
            if (hitResults[index].partName.Equals(hitResult.partName)) {
                break;
            }
        }
        if (index == count) {
            hitResults.Add(hitResult);
        }
    }
    void UpdateAnimSpeed() {
        if (SyncAnimSpeed) {
            // Animation playback speed follows the ratio of current speed to NormalSpeed. At half
            // speed the animation plays at 0.5.
            float speedRatio = Speed / NormalSpeed;
            SetPlayAnimSpeed(speedRatio);
        }
    }

    /// <summary>
    /// Saves the playing speed, or -1 when nothing is playing, for EndLastShow. The clip is slowed
    /// to 0.0001 and not set to exactly 0, and isStartLastShow halts movement.
    /// </summary>
    public void StartLastShow() {
        lastShowAnimSpeed = -1f;
        if (currentAnimState != null) {
            lastShowAnimSpeed = currentAnimState.speed;
        }
        isStartLastShow = true;
        SetPlayAnimSpeed(0.0001f);
    }

    public void EndLastShow() {
        isStartLastShow = false;
        // A lastShowAnimSpeed of -1 means no animation state was captured, so nothing is restored.
        if (currentAnimState != null && lastShowAnimSpeed >= 0f) {
            currentAnimState.speed = lastShowAnimSpeed;
        }
    }
    /// <summary>
    /// Order matters: steering, turn, speed, a step along the new facing and animation sync come
    /// first. The ground snap fixes height after the horizontal step, and velocity is sampled last
    /// from the final position.
    /// </summary>
    void UpdateAnimPositon() {

        // Nothing moves while isStopped is set or the last-shot show is running. Recycle sets isStopped,
        // and SettingMovePar clears it.
        if (!isStopped && !isStartLastShow) {


            VectorXZ vectorXZ = CalcuDirection();
            float targetHeading = MathUtil.Heading(vectorXZ);
            AnimTurn(Heading, targetHeading, IsBraking);
            // With IsBraking set the target speed is zero, so the animal slows to a stop.
            float targetSpeed = IsBraking ? 0f : MaxSpeed;
            UpdateSpeed(targetSpeed, Deceleration);
            // The step uses the facing after AnimTurn, not the steering vector, so the animal
            // curves toward its target and does not slide sideways.
            VectorXZ vectorXZ2 = this.Forward * Speed * Time.deltaTime;
            Position += vectorXZ2.toVector3();
            UpdateAnimSpeed();
            UpdateGround();
            UpdateSpeed();
        }
    }
    /// <summary>
    /// Estimates the horizontal velocity from the position change since the last frame. For
    /// example, 0.1 units in 0.02 seconds gives 5 units per second, with y forced to 0.
    /// </summary>
    void UpdateSpeed() {
        Vector3 temp;
        if (prePosition == Vector3.zero) {
            temp = Position;
        }
        else {
            temp = prePosition;
        }
        Vector3 temp1 = (Position - temp) / Time.deltaTime;
        temp1.y = 0;
        velocity = temp1;
        prePosition = Position;
    }

    public static bool GetGroundPointInfo(VectorXZ position, int layerMask, out RaycastHit hit) {
        // The ray starts 50 units up over the XZ point and reaches 200 units down. Ground is only
        // found between y=50 and y=-150, and only on the layers in layerMask.
        Vector3 v3 = position.toVector3(50);
        Ray ray = new Ray(v3, Vector3.down);
        return Physics.Raycast(ray, out hit, 200, layerMask);
    }
    /// <summary>
    /// When nothing is hit, position and pitch are left as they are. Otherwise the animal is put on
    /// the ground point and pitched to match the slope along its facing.
    /// </summary>
    public void InitGround() {
        RaycastHit info;
        if (!GetGroundPointInfo(Position, 2048, out info)) {
            return;
        }
        Position = info.point;
        float rotationY = MathUtil.WrapDegrees(transform.eulerAngles.y);
        Vector3 forward = MathUtil.HeadingToVector3(rotationY);
        // Removing the part of the normal along transform.right keeps only the slope in the
        // forward and up plane, so a sideways slope does not pitch the body.
        Vector3 v3 = (info.normal - Vector3.Project(info.normal, transform.right)).normalized;
        float radian = MathUtil.Pitch(v3);
        float angleX;
        // The dot product picks the sign: a normal that leans along the facing uses 90 minus the
        // pitch, and any other normal uses the pitch minus 90.
        if (Vector3.Dot(forward, v3) > 0f) {
            angleX = 90f - radian;
        }
        else {
            angleX = radian - 90f;
        }
        if (pitch == float.MaxValue) {
            pitch = angleX;
        }
        else {
            // Eases toward the slope angle over about 0.1 seconds. pitchVelocity keeps the easing
            // state between calls.
            pitch = Mathf.SmoothDamp(pitch, angleX, ref pitchVelocity, 0.1f);
        }
        Vector3 temp1 = transform.localEulerAngles;
        temp1.x = pitch;
        transform.localEulerAngles = temp1;
    }
    /// <summary>
    /// Same steps as InitGround, run on every moving frame by UpdateAnimPositon. Both share pitch
    /// and pitchVelocity.
    /// </summary>
    public void UpdateGround() {
        RaycastHit info;
        if (!GetGroundPointInfo(Position, 2048, out info)) {
            return;
        }
        Position = info.point;
        float rotationY = MathUtil.WrapDegrees(transform.eulerAngles.y);
        Vector3 forward = MathUtil.HeadingToVector3(rotationY);
        Vector3 v3 = (info.normal - Vector3.Project(info.normal, transform.right)).normalized;
        float radian = MathUtil.Pitch(v3);
        float angleX;
        if (Vector3.Dot(forward, v3) > 0f) {
            angleX = 90f - radian;
        }
        else {
            angleX = radian - 90f;
        }
        if (pitch == float.MaxValue) {
            pitch = angleX;
        }
        else {
            pitch = Mathf.SmoothDamp(pitch, angleX, ref pitchVelocity, 0.1f);
        }
        Vector3 temp1 = transform.localEulerAngles;
        temp1.x = pitch;
        transform.localEulerAngles = temp1;
    }
    /// <summary>
    /// Attack may start only if no other animal is attacking or running to attack. Any other animal
    /// that is closer to the player, may attack and has IsAlive set also blocks it.
    /// </summary>
    public static bool isCanStartAttack(Animal animal) {
        Vector3 cameraPosition = SingletonUnity<PlayerCamera>.Instance.transform.position;
        // Squared distances from the player camera are compared directly, so no square root is
        // needed.
        float sqrDistance = (cameraPosition - animal.Position).sqrMagnitude;
        List<Animal> aninaList = Animal.List;
        for (int i = 0; i < aninaList.Count; i++) {
            Animal item = aninaList[i];
            if (animal != item) {
                if (item.IsChargingOrAttacking) {
                    return false;
                }
                float otherSqrDistance = (cameraPosition - item.Position).sqrMagnitude;
                // For example, an animal at squared distance 100 is blocked by a living animal at
                // 64 with AttackPlayer set, but not by one at 64 without it.
                if (sqrDistance > otherSqrDistance && item.AttackPlayer && item.IsAlive) {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// The state machine runs before the movement step, so a SettingMovePar or IsBraking change
    /// made by a state takes effect in the same frame.
    /// </summary>
    private void Update() {
        UpdateAnimInfo();
        stateMachine.Update();
        UpdateAnimPositon();
    }
    /// <summary>
    /// Sets the bound collider of every listed animal to the same state, and only writes where the
    /// value differs.
    /// </summary>
    public static void SettingBoundEnable(bool enable) {
        List<Animal> aninaList = Animal.List;
        for (int i = 0; i < aninaList.Count; i++) {
            if (aninaList[i].BoundCollider != null) {
                if (aninaList[i].BoundCollider.enabled != enable) {
                    aninaList[i].BoundCollider.enabled = enable;
                }
            }
        }
    }
    /// <summary>
    /// Walks from newest to oldest. With skipKills set, killing shots are skipped. Returns null when
    /// the list is empty or every shot is skipped.
    /// </summary>
    public ShotInfo GetLastShotInfo(bool skipKills) {
        int last = shotInfos.Count - 1;
        for (int i = last; i > -1; i--) {
            if (skipKills && shotInfos[i].isKill) {
                continue;
            }
            return shotInfos[i];
        }
        return null;
    }
    /// <summary>
    /// Empty names become "Body", names containing "Brain" become "Head" and names containing
    /// "Heart" become "Body". Any other name is used as it is. "Brain" is checked first, so a name
    /// containing both maps to "Head".
    /// </summary>
    public BodyData GetOrganBodyData(string partName) {
        string tempString;
        if (string.IsNullOrEmpty(partName)) {
            tempString = "Body";
        }
        else {
            if (partName.Contains("Brain")) {
                tempString = "Head";
            }
            else {
                if (partName.Contains("Heart")) {
                    tempString = "Body";
                }
                else {
                    tempString = partName;
                }
            }
        }
        return DataManager.GetBodyData(tempString);
    }

    /// <summary>
    /// The argument is ignored and the "Body" entry is always returned.
    /// </summary>
    public BodyData GetTargetBodyData(string partName) {
        return DataManager.GetBodyData("Body");
    }
    /// <summary>
    /// Returns true when the part candidate may replace the part current. Brain overrides
    /// anything except Heart and Lung. Heart overrides anything except Head, Brain and Lung. Lung
    /// overrides anything except Head, Brain and Heart. Body, Neck or Head override only Leg, Tail
    /// or Antler. Every other part never overrides.
    /// </summary>
    public bool isContainsBodyData(BodyData current, BodyData candidate) {
        // For example, current Leg and candidate Head gives true. Current Heart and candidate Head
        // gives false, because Head only overrides Leg, Tail or Antler. Current Head and candidate
        // Brain gives true. Matching uses Contains, so any name holding these words counts.
        if (candidate.BodyName.Contains("Brain")) {
            if (!current.BodyName.Contains("Heart") && !current.BodyName.Contains("Lung")) {
                return true;
            }
            return false;
        }
        else if (candidate.BodyName.Contains("Heart")) {
            if (!current.BodyName.Contains("Head") && !current.BodyName.Contains("Brain") && !current.BodyName.Contains("Lung")) {
                return true;
            }
            return false;
        }
        else if (candidate.BodyName.Contains("Lung")) {
            if (!current.BodyName.Contains("Head") && !current.BodyName.Contains("Brain") && !current.BodyName.Contains("Heart")) {
                return true;
            }
            return false;
        }
        else if (candidate.BodyName.Contains("Body") || candidate.BodyName.Contains("Neck") || candidate.BodyName.Contains("Head")) {
            if (current.BodyName.Contains("Leg") || current.BodyName.Contains("Tail") || current.BodyName.Contains("Antler")) {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Prefers Body, Neck or Head results, and falls back to the parts that are not Heart, Lung or
    /// Brain. Among the chosen results it returns the hit point nearest the shooter. When none
    /// qualify, for example only organ hits, it returns Vector3.zero.
    /// </summary>
    public static Vector3 GetShowBloodHitPoint(List<HitResult> hitResults) {
        Vector3 vector = Vector3.zero;
        float minSqrDistance = float.MaxValue;
        Vector3 cameraPosition = SingletonUnity<PlayerCamera>.Instance.ShooterPosition;
        int i = 0;
        List<HitResult> bodyList = new List<HitResult>();
        for (i = 0; i < hitResults.Count; i++) {
            if (isUseBodyPart(hitResults[i].partName)) {
                bodyList.Add(hitResults[i]);
            }
        }
        if (bodyList.Count == 0) {
            bodyList = hitResults;
            for (i = 0; i < bodyList.Count; i++) {
                if (isUseNonOrganPart(bodyList[i].partName)) {
                    float sqrDistance = Vector3.SqrMagnitude(cameraPosition - bodyList[i].hitInfo.point);
                    if (sqrDistance < minSqrDistance) {
                        minSqrDistance = sqrDistance;
                        vector = bodyList[i].hitInfo.point;
                    }
                }
            }
        } else {
            for (i = 0; i < bodyList.Count; i++) {
                float sqrDistance = Vector3.SqrMagnitude(cameraPosition - bodyList[i].hitInfo.point);
                if (sqrDistance < minSqrDistance) {
                    minSqrDistance = sqrDistance;
                    vector = bodyList[i].hitInfo.point;
                }
            }
        }
        return vector;
    }
    /// <summary>
    /// Substring test, so any part name containing Body, Neck or Head counts.
    /// </summary>
    public static bool isUseBodyPart(string partName) {
        if (!partName.Contains("Body") && !partName.Contains("Neck") && !partName.Contains("Head")) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True for any name without Heart, Lung or Brain, including an empty one.
    /// </summary>
    public static bool isUseNonOrganPart(string partName) {
        if (!partName.Contains("Heart") && !partName.Contains("Lung") && !partName.Contains("Brain")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records an instant kill: zero damage, the Body part, full KillValue as score and health set
    /// to 0. Repeat calls are ignored once health is 0. isAlive and the state stay as they are, and
    /// SpecialProcessingHit does that part.
    /// </summary>
    public void NotifyHit() {
        if (health <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.time = Time.time;
        current.damage = 0f;
        current.isInfrared = SingletonUnity<ViewManager>.Instance.ViewMode == InfraredManager.ViewMode.Infrared;
        current.hitResults = null;
        current.bodyData = DataManager.GetBodyData("Body");
        health = 0f;
        current.score = AnimalData.KillValue;
        current.isKill = true;
        shotInfos.Add(current);
    }
    /// <summary>
    /// Same as NotifyHit() except the part comes from GetTargetBodyData, which returns the Body
    /// entry.
    /// </summary>
    public void NotifyNearKill() {
        if (health <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.time = Time.time;
        current.damage = 0f;
        current.isInfrared = SingletonUnity<ViewManager>.Instance.ViewMode == InfraredManager.ViewMode.Infrared;
        current.hitResults = null;
        current.bodyData = GetTargetBodyData(levelManager.LevelData.OrgameName);
        health = 0f;
        current.score = AnimalData.KillValue;
        current.isKill = true;
        shotInfos.Add(current);
    }
    /// <summary>
    /// 特殊处理
    /// </summary>
    public void SpecialProcessingHit(bool isNearKill) {
        // isAlive is cleared on the first kill, so the death handling, kill message and Die state
        // run only once.
        if (!isAlive) {
            return;
        }
        // A shot must already be recorded, because GetLastShotInfo(false) returns null on an empty
        // list. After NotifyHit() or NotifyNearKill() the hit results passed on are null.
        Messager.onAnimalHit(this, GetLastShotInfo(false).hitResults, false);
        if (isAlive) {
            isAlive = false;
            deathTime = Time.time;
            // Birds get state event 1 instead of the Die state.
            if (this.animalData.animalType == AnimalData.AnimalType.Bird)
            {
                stateMachine.Notify(1, 0);
            }
            else
            {
                stateMachine.SetState((int)Animal.AnimalState.Die);
            }
            Messager.onAnimalKilled(this);
            SetAnimalInfraredMode();
        }
    }

    /// <summary>
    /// Destroys through AnimalFactroy after the delay. Recycle's StopAllCoroutines, or disabling
    /// the object first, cancels the wait.
    /// </summary>
    public void RecyleNearKillAnimal(float delay)
    {
        StartCoroutine(WaitRecyleNearKillAnimal(delay));
    }

    IEnumerator WaitRecyleNearKillAnimal(float delay) {
        yield return new WaitForSeconds(delay);
        Singleton<AnimalFactroy>.Instance.DestroyAnimal(this);

    }
    
    /// <summary>
    /// Builds one ShotInfo from the parts the weapon ray hit and subtracts its damage from health.
    /// The shot is a kill when health drops to 0 or the animal is a bird. Animals already at 0
    /// health ignore the shot. At least one hit part must have body data, because the chosen part's
    /// multiplier is read for the score.
    /// </summary>
    public void NotifyHit(Weapon.WeaponShotInfo weaponShotInfo, List<Animal> hitAnimals, ref bool stopShot) {
        if (health <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.time = Time.time;
        current.damage = 0f;
        current.isInfrared = SingletonUnity<ViewManager>.Instance.ViewMode == InfraredManager.ViewMode.Infrared;
        List<HitResult> hitResults = weaponShotInfo.hitResults;
        BodyData bodyData1 = null;
        BodyData bodyDatas = null;
        bool isFind = false;
        for (int i = 0; i < hitResults.Count; i++) {
            bodyData1 = DataManager.GetBodyData(hitResults[i].partName);
            if (bodyData1 != null) {
                // Without infrared view, parts flagged as infrared-only are remapped to their
                // outer part, and the hit result in the weapon's list is renamed too.
                if (!current.isInfrared && bodyData1.isUseInfrared == 1) {
                    bodyData1 = GetOrganBodyData(bodyData1.BodyName);
                    hitResults[i].partName = bodyData1.BodyName;
                }
                // Only the strongest part counts. For example, weapon damage 50 on Leg ×0.5 and
                // Heart ×3 gives 150, not 175.
                float damage = weaponShotInfo.damage * bodyData1.DamgeMultiple;
                if (damage > current.damage) {
                    current.damage = damage;
                }
                // The first goal part found wins and sets isFind. Before that, each later part
                // replaces the earlier one. After it, a part replaces the choice only when
                // isContainsBodyData allows it.
                if (levelManager.IsShotGoalPart(bodyData1.BodyName) && !isFind) {
                    bodyDatas = bodyData1;
                    isFind = true;
                }
                else if (!isFind) {
                    bodyDatas = bodyData1;
                }
                else if (isContainsBodyData(bodyDatas, bodyData1)) {
                    bodyDatas = bodyData1;
                }
            }
        }
        current.hitResults = hitResults;
        current.bodyData = bodyDatas;
        health -= current.damage;
        // For example, KillValue 100 and a chosen multiplier of 3 give 300, and a kill adds
        // another 100 for 400.
        current.score = AnimalData.KillValue * bodyDatas.DamgeMultiple;
        if (health <= 0f || animalData.animalType == AnimalData.AnimalType.Bird) {
            current.isKill = true;
            // stopShot tells the caller whether this kill started the last-shot camera.
            stopShot = isLastShot(hitAnimals, current);
            health = 0f;
            current.score += AnimalData.KillValue;
        }
        else {
            current.isKill = false;
            stopShot = false;
        }
        shotInfos.Add(current);
    }
    /// <summary>
    /// Needs a recorded shot, as in SpecialProcessingHit. Birds die on any hit. Other animals die
    /// when health is at 0 or below. A survivor gets event 1 unless a helper state is active. The
    /// hit sound plays for every animal that was still alive.
    /// </summary>
    public void ProcessingHit(bool isLastShow) {
        if (!isAlive) {
            return;
        }
        Messager.onAnimalHit(this, GetLastShotInfo(false).hitResults, isLastShow);
        if (this.animalData.animalType == AnimalData.AnimalType.Bird)
        {
            if (isAlive)
            {
                health = 0f;
                isAlive = false;
                deathTime = Time.time;
                stateMachine.Notify(1, 0);
                Messager.onAnimalKilled(this);
            }
        }
        else if (health <= 0f && isAlive) {
            isAlive = false;
            deathTime = Time.time;
            Messager.onAnimalKilled(this);

            stateMachine.SetState((int)Animal.AnimalState.Die);
           
            SetAnimalInfraredMode();
        }
        else if (isAlive && health > 0f && !SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE) && !SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE)) {
            stateMachine.Notify(1, 0);
        }
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Bullet_Hit);
    }

    /// <summary>
    /// Looks up the InfraredManager once and caches it. Without one, nothing happens.
    /// </summary>
    public void SetAnimalInfraredMode()
	{
		if (infraredManager == null) {
			infraredManager = GetComponent<InfraredManager>();
		}

        if (infraredManager != null) {
            infraredManager.SetAnimalDie();
        }
	}

    /// <summary>
    /// Starts the camera only if none is running, so when several animals die from one shot, the
    /// first to get here takes the show. The other animals get false.
    /// </summary>
    bool isLastShot(List<Animal> hitAnimals, ShotInfo shotInfo)
    {
        if (SingletonUnity<PlayerCamera>.IsCreated && !SingletonUnity<PlayerCamera>.Instance.IsDoingLastShow() && this.isNeedStartLastCamera(shotInfo)) {
            SingletonUnity<PlayerCamera>.Instance.StartLastShow(this, hitAnimals, shotInfo);
            return true;
        }
        return false;
    }
    bool isNeedStartLastCamera(ShotInfo shotInfo)
    {
        // isKill is set to true, because this is reached only for killing shots.
        LevelManager.AllShotInfo allShotInfo = new LevelManager.AllShotInfo();
        allShotInfo.animalData = AnimalData;
        allShotInfo.isKill = true;
        allShotInfo.shotInfo = shotInfo;
        return levelManager.isNeedStartLastCamera(allShotInfo);
    }
    bool isGetGoal() {
        return true;
    }
    /// <summary>
    /// Joins the node before picking a free spot in it. The random spot's height is then replaced
    /// by InitGround.
    /// </summary>
    public void SetPlace(Node node) {
        SetNode(node);
        VectorXZ position = node.GetRandomEmptyPosition(Radius);
        Position = position.toVector3();
        // Reseeding from the clock changes the shared UnityEngine.Random sequence for every later
        // caller, not just this yaw.
        UnityEngine.Random.seed = (int)DateTime.UtcNow.Ticks;
        transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
        InitGround();
    }
    public void SetNode(Node node) {
        // Keeps each node's occupant list in step with currentNode. Passing null just leaves the
        // current node.
        if (node != currentNode) {
            if (currentNode != null) {
                currentNode.Animals.Remove(this);
            }
            if (node != null) {
                node.Animals.Add(this);
            }
            currentNode = node;
        }
    }

    public void TestNotifyHit() {
        stateMachine.Notify(1, 0);
    }
    /// <summary>
    /// Records a zero-damage Leg shot, so IsLegHit becomes true and later StartAttack calls refuse,
    /// then sends event 1.
    /// </summary>
    public void TestNotifyHitWalk() {
        ShotInfo current = new ShotInfo();
        current.time = Time.time;
        current.damage = 0f;
        BodyData bodyData = DataManager.GetBodyData("Leg");
        current.bodyData = bodyData;
        shotInfos.Add(current);
        stateMachine.Notify(1, 0);
    }

    /// <summary>
    /// The overlay lives under the UI root, so it is destroyed here. Leaving the node removes this
    /// animal from that node's Animals list.
    /// </summary>
    public override void OnDestroy() {
        base.OnDestroy();
        if (displayTransform != null) {
            Destroy(displayTransform.gameObject);
            displayTransform = null;
        }
        levelManager = null;
        SetNode(null);
    }
    /// <summary>
    /// Overlay instance made by InitDisplay. displayTransform points at the same object after
    /// SetAnimaPlay.
    /// </summary>
    public GameObject DisplayGameObject;
    LevelManager levelManager;
    /// <summary>
    /// SmoothDamp velocity shared by InitGround and UpdateGround.
    /// </summary>
    float pitchVelocity;
    InfraredManager infraredManager;

    private int regionIndex;

    /// <summary>
    /// Indexed by (int)AnimationType in HasAnim, GetAnimLength and PlayAnim.
    /// </summary>
    string[] animNames = new string[] { "Breathe_Heartbeat", "DeathFront", "DeathLeft", "DeathRight", "HitToRun", "HitToWound", "Idle1", "Idle2", "Idle3", "Idle4", "IdleToWalk", "Run", "RunDeath", "RunDeathHeadLeft", "RunDeathHeadRight", "RunHitToWounded", "HitToRun", "Vigilance", "VigilanceToDeath", "Walk", "WalkToIdle", "WoundedWalkHitReact", "WoundedWalk", "fly", "Glide", "HitToDrop", "Impact", "Drop", "Attack", "AttackDeath", "HitTurn", "TurnToIdle", "TurnLeft", "TurnRight", "Stun"
	};

    bool isStarted = false;
    /// <summary>
    /// Starts true, so a fresh animal stays in place until SettingMovePar clears it.
    /// </summary>
    bool isStopped = true;
    VectorXZ vectorXZ_0 = VectorXZ.zero;
    public UnityEngine.Vector3 prePosition = UnityEngine.Vector3.zero;
    /// <summary>
    /// float.MaxValue marks that no pitch has been measured yet.
    /// </summary>
    float pitch = float.MaxValue;
    float float_1;
    float float_2 = 5;
    [SerializeField]
    float radius = 0.8f;
    [SerializeField]
    float halfHeight = 0.5f;
    [SerializeField]
    float halfWidth = 0.5f;
    /// <summary>
    /// Horizontal velocity estimate written by UpdateSpeed() and read through Velocity.
    /// </summary>
    Vector3 velocity = UnityEngine.Vector3.zero;
    public Adjustor[] adjustors;
    bool bool_1;
    /// <summary>
    /// Set by StartLastShow and cleared by EndLastShow. While set, UpdateAnimPositon moves nothing.
    /// </summary>
    public bool isStartLastShow;
    Collider collider_0;
    /// <summary>
    /// The SphereCollider fetched in Awake. Recycle and Awake disable it, and SettingBoundEnable
    /// toggles it.
    /// </summary>
    Collider boundCollider;
    bool isAlive = true;
    /// <summary>
    /// Lagging health ratio from 0 to 1 shown by the second slider. SetAnimaPlay and Recycle reset
    /// it to 1.
    /// </summary>
    float trailingHealth = 1f;
    float spawnTime;
    float deathTime;
    /// <summary>
    /// Placeholder values until SetAnimalData sets both from the animal data.
    /// </summary>
    float health = 100f;
    float maxHealth = 100f;

    /// <summary>
    /// -1 means no speed was captured, so EndLastShow restores nothing.
    /// </summary>
    float lastShowAnimSpeed = -1f;
    /// <summary>
    /// Rolled by InitAttackPlayer. isCanStartAttack reads it on the other animals.
    /// </summary>
    public bool AttackPlayer ;
    bool isGameEnd;
    [SerializeField]
    bool hasWalked;
    [SerializeField]
    Node currentNode;
    /// <summary>
    /// Oldest to newest. NotifyHit variants append, GetLastShotInfo reads from the end, and Recycle
    /// clears the list.
    /// </summary>
    List<ShotInfo> shotInfos = new List<ShotInfo>();
    public bool isShowCaseAnimal;

    Transform displayTransform;
    GameObject healthObject;
    Transform healthTransform;
    GameObject textObject;
    Transform textTransform;
    UISlider healthSlider;
    UISlider trailingHealthSlider;
    UILabel bodyLabel;
    UILabel valueLabel;
    AnimalData animalData;
    StateMachine<Animal> stateMachine;
    AnimalAudioData animalAudioData;
    Animation cachedAnimation;
    AnimationState currentAnimState;
    AnimationType currentAnimType;
    string currentAnimName;
    Navigation navigation;
    bool syncAnimSpeed;
    bool bool_7;
    bool isBraking;
    float speed;
    float normalSpeed;
    float acceleration;
    float deceleration;
    float maxSpeed;
    float minSpeed;
    float turnSpeed;
    float turnAcceleration;
    SkinnedCollisionHelper[] skinnedCollisionHelpers;
}
