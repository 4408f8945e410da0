using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Animal : ListedUnity<Animal> {
    public Collider[] antlerColliderArray;
    public Renderer BodyRender;
    public Transform HeadTransform;

    public Renderer Renderer_0 { get { return BodyRender; } }
    public StateMachine<Animal> StateMachine_0 { get { return stateMachine_0; } }
    public int Int32_0 { get { return int_0; } set { int_0 = value; } }
    public Vector3 Vector3_0 { get { return vector3_0; } }
    /// <summary>
    /// True if any recorded shot hit a part named exactly Leg.
    /// </summary>
    public bool Boolean_0 { get { foreach (ShotInfo shotInfos in list_0) { if (shotInfos.bodyData_0.BodyName.CompareTo("Leg") == 0) return true; } return false; } }
    public bool Boolean_1 { get { return bool_6; } set { bool_6 = value; } }
    public AnimalAudioData AnimalAudioData_0 { get { return animalAudioData_0; } set { animalAudioData_0 = value; } }
    public Node Node_0 { get { if (Navigation_0 != null) return Navigation_0.Node_0; return null; } }
    public AnimalData AnimalData_0 { get { return animalData_0; } }
    public FSMState<Animal> FSMState_0 { get { return stateMachine_0.CurrentState; } }
    public AnimationType AnimationType_0 { get { return animationType_0; } }
    public float Single_0 { get { return float_7; } }
    public float Single_1 { get { return float_8; } }
    public float Single_2 { get { return float_9; } }
    public float Single_3 { get { return float_10; } set { float_10 = value; } }
    /// <summary>
    /// Health fraction in 0..1. For example, 40 of 100 gives 0.4.
    /// </summary>
    public float Single_4 { get { return Mathf.Clamp01(float_9 / float_10); } }
    public bool Boolean_2 { get { if (SingletonDontDestoryUnity<GameManger>.IsCreated) { Weapon temp = SingletonDontDestoryUnity<GameManger>.Instance.Player.Weapon_0; return temp.Boolean_0; } return false; } }
    /// <summary>
    /// State 6 is AttackRun.
    /// </summary>
    public bool Boolean_3 { get { return Boolean_5 || stateMachine_0.CurrentId == 6; } }
    public bool Boolean_4 { get { return stateMachine_0.CurrentId == 3; } }
    /// <summary>
    /// State 7 is Attack. bool_5 is set by SetGameEnd.
    /// </summary>
    public bool Boolean_5 { get { return stateMachine_0.CurrentId == 7 || bool_5; } }
    public Collider Collider_0 { get { return collider_1; } }
    public float Single_5 { get { return animationState_0.length; } }
    public AnimationState AnimationState_0 { get { return animationState_0; } }
    public bool Boolean_6 { get { return bool_4; } set { bool_4 = value; } }
    public float Single_6 { get { return float_5; } set { float_5 = value; } }
    public float Single_7 { get { return float_4; } set { float_4 = value; } }
    public bool Boolean_7 { get { return bool_2; } set { bool_2 = value; } }
    public bool Boolean_8 { get { return bool_3; } set { bool_3 = value; } }
    public Node Node_1 { get { return node_0; } }
    public float Single_8 { get { return float_3; } set { float_3 = value; } }
    public bool Boolean_9 { get { return bool_7; } set { bool_7 = value; } }
    public bool Boolean_10 { get { return bool_8; } set { bool_8 = value; } }
    public float Single_9 { get { return float_13; } set { float_13 = value; } }
    public float Single_10 { get { return float_14; } set { float_14 = value; } }
    public float Single_11 { get { return float_15; } set { float_15 = value; } }
    public float Single_12 { get { return float_16; } set { float_16 = value; } }
    public float Single_13 { get { return float_17; } set { float_17 = value; } }
    public float Single_14 { get { return float_18; } set { float_18 = value; } }
    public float Single_15 { get { return float_19; } set { float_19 = value; } }
    public float Single_16 { get { return MathUtil.WrapDegrees(transform.eulerAngles.y); } set { Vector3 r = transform.eulerAngles; r.y = value; transform.eulerAngles = r; } }
    public float Single_17 { get { return float_20; } set { float_20 = value; } }
    public VectorXZ VectorXZ_0 { get { return transform.forward; } set { transform.forward = value.toVector3(0); } }
    public Navigation Navigation_0 { get { return navigation_0; } }
    public Vector3 Vector3_1 { get { return transform.position; } set { transform.position = value; } }
    public Vector3 Vector3_2 { get { return transform.position + Vector3.up * float_4; } }
    public Vector3 Position { get { return Vector3_1; } set { Vector3_1 = value; } }
    public Vector3 FlyToStart { get { return Vector3_1; } set { Vector3_1 = value; } }
    public float Radius { get { return Single_8; } }
    public VectorXZ Forward { get { return VectorXZ_0; } }
    public AnimalData AnimalData { get { return AnimalData_0; } }
    public bool IsAlive { get { return Boolean_6; } }
    public bool IsActive { get { return Boolean_6; } }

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
    public class HitResult {
        public string string_0;
        public SkinnedCollisionHelper.HitInfo hitInfo_0;
        public string partName { get { return string_0; } }
    }
    public class ShotInfo {
        public float float_0;
        public BodyData bodyData_0;
        public float float_1;
        public bool bool_0;
        public float float_2;
        public bool bool_1;
        public List<HitResult> list_0;
        public BodyData bodyData { get { return bodyData_0; } }
        public List<HitResult> list { get { return list_0; } }
    }
    public int GetHitInfo() {
        return 0;
    }

    public Animation Animation_0 { get { return animation_0; } }
    /// <summary>
    /// Resets a pooled animal for reuse. Only deer are put back on the ground and into Idle here.
    /// </summary>
    public void Recycle() {
        StopAllCoroutines();
        bool_1 = false;
        bool_2 = true;
        collider_1.isTrigger = true;
        collider_1.enabled = false;
        vectorXZ_0 = VectorXZ.zero;
        float_0 = float.MaxValue;
        float_1 = 0;
        float_2 = 5;
        bool_3 = false;
        vector3_0 = Vector3.zero;
        prePosition = Vector3.zero;
        isShowCaseAnimal = false;
        bool_4 = true;
        float_6 = 1f;
        float_7 = Time.time;
        float_8 = 0f;
        AttackPlayer = false;
        Boolean_10 = false;
        bool_5 = false;
        isStartLastShow = false;
        Boolean_1 = false;
        // Old shots are cleared, so the hit label and leg checks start fresh.
        list_0.Clear();
        gameObject.active = true;
        InitView();
        if (AnimalData_0.animalType == AnimalData.AnimalType.Deer) {
            InitGround();
            stateMachine_0.SetState((int)Animal.AnimalState.Idle);
        }
        if (DisplayGameObject != null) {
            DisplayGameObject.active = true;
        }
        prePosition = Vector3.zero;
        // A reused animal picks up infrared rendering if infrared view is already on.
        if (ViewManager.IsCreated && ViewManager.Instance.ViewMode_0 == InfraredManager.ViewMode.Infrared) {
            InfraredManager temp = GetComponent<InfraredManager>();
            if (temp != null) {
                temp.SetInfrared(true);
            }
        }
    }
    public void SetAnimalData(AnimalData animalData_1) {
        animalData_0 = animalData_1;
        AnimalAudioData_0 = DataManager.GetAnimalAudioData(animalData_1.AnimalAudioName);
        LevelData levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData_0;
        // Current and maximum health both start at the level-specific value.
        float_10 = float_9 = animalData_0.GetAnimalHealth(levelData.OrgameName);
        Int32_0 = 0;
        float scale = animalData_0.scale;
        // The serialized sizes are multiplied in place. Each call with a scale other than 1
        // compounds on the previous result.
        if (scale != 1.0f) {
            transform.localScale = new Vector3(scale,scale,scale);
            float_3 *= scale;
            float_4 *= scale;
            float_5 *= scale;
        }
    }

    public void InitAttackPlayer() {
        int tempInt = UnityEngine.Random.Range(0, 100);
        AttackPlayer = false;
        if (levelManager_0.LevelData_0.attackPlayerValue > -1 && AnimalData_0.attackChance > -1) {
            if (levelManager_0.LevelData_0.attackPlayerValue == 100) {
                AttackPlayer = true;
            } else if (UnityEngine.Random.Range(0, 10000) < levelManager_0.LevelData_0.attackPlayerValue * AnimalData_0.attackChance) {
                AttackPlayer = true;
            }
        }
    }
    public void SetAnimaPlay(GameObject go) {
        if (go == null) return;
        transform_0 = go.transform;
        transform_1 = go.transform.Find("AnimHealth");
        gameObject_0 = transform_1.gameObject;
        transform_2 = go.transform.Find("AnimText");
        gameObject_1 = transform_2.gameObject;
        uislider_0 = transform_1.FindChild("AnimHealthFgOne").GetComponent<UISlider>();
        uislider_1 = transform_1.FindChild("AnimHealthFgTwo").GetComponent<UISlider>();
        uilabel_0 = transform_2.FindChild("AnimBodyText").GetComponent<UILabel>();
        uilabel_1 = transform_2.FindChild("AnimValue").GetComponent<UILabel>();
        gameObject_0.SetActiveRecursively(false);
        gameObject_1.SetActiveRecursively(false);
        float_6 = 1;
    }
    public void UpdateAnimInfo() {
        ShotInfo temp = GetLastShotInfo(Boolean_6);
        // Health bar and hit label stay visible for 3 seconds after the most recent shot. When
        // Boolean_6 is set, only shots that did not kill count.
        if (temp != null && temp.float_1 + 3f > Time.time) {
            // AnimHealth
            if (Boolean_6) {
                if (gameObject_0.active == false) {
                    gameObject_0.SetActiveRecursively(true);
                }
            } else {
                if (gameObject_0.active == true) {
                    gameObject_0.SetActiveRecursively(false);
                }
            }
            // The bar is only updated once the animal has taken damage (current health differs
            // from max).
            if (float_9 != float_10) {
                if (Boolean_6) {
                    float value = Mathf.Clamp01(float_9 / float_10);
                    uislider_0.Single_0 = value;
                    // The second slider trails the real health and drains at 0.25 per second.
                    // Dropping from 1.0 to 0.6 takes 1.6 s. It only moves down, and it never goes
                    // below the current health.
                    if (value < float_6) {
                        float_6 -= Time.deltaTime * 0.25f;
                        if (float_6 < value) {
                            float_6 = value;
                        }
                        uislider_1.Single_0 = float_6;
                    }
                }
            }

            // AnimText
            if (gameObject_1.active == false) {
                gameObject_1.SetActiveRecursively(true);
            }
            uilabel_0.String_0 = temp.bodyData_0.BodyName;
            UpdateDisplayPosition();
        } else {
            // AnimText
            if (gameObject_1.active == true) {
                gameObject_1.SetActiveRecursively(false);
            }
            // AnimHealth
            if (gameObject_0.active == true) {
                gameObject_0.SetActiveRecursively(false);
            }
        }
    }
    public void UpdateDisplayPosition() {
        Vector3 vector31 = this.Vector3_1;
        // The anchor is raised to twice float_4 above the feet, so it sits over the body.
        vector31.y = vector31.y + this.float_4 * 2f;
        Camera camera = SingletonUnity<PlayerCamera>.Instance.camera;
        Vector3 vector32 = camera.WorldToScreenPoint(vector31);
        // The health bar shrinks with depth: 12 units away gives a scale of 0.5. Anything closer
        // than 6 units stays at full size 1.
        float single = Mathf.Clamp01(6f / vector32.z);
        float pixelWidth = (float)camera.pixelWidth / 2f;
        float pixelHeight = (float)camera.pixelHeight / 2f;
        // Converts screen pixels into -1..1 around the screen centre, then into the orthographic
        // units of the NGUI camera. The label sits at z=-4 in front of the UI.
        Vector2 vector2 = new Vector2(vector32.x / pixelWidth - 1f, vector32.y / pixelHeight - 1f);
        Vector2 vector21 = new Vector2(vector2.x * UICamera.Camera_1.orthographicSize * UICamera.Camera_1.aspect, vector2.y * UICamera.Camera_1.orthographicSize);
        this.transform_0.position = new Vector3(vector21.x, vector21.y, -4f);
        this.transform_1.localScale = Vector3.one * single;
    }

    public override void Awake() {
        base.Awake();

        collider_1 = GetComponent<SphereCollider>();
        collider_1.isTrigger = true;
        collider_1.enabled = false;

        adjustors = new Adjustor[3];

        animation_0 = animation;
        // State ids match the AnimalState values 0..10. Fish_Swim and Count are not registered.
        stateMachine_0 = new StateMachine<Animal>(this, 11);
        stateMachine_0.AddState(new Idle(this), 0);
        stateMachine_0.AddState(new Walk(this), 1);
        stateMachine_0.AddState(new Vigilance(this), 2);
        stateMachine_0.AddState(new Flee(this),  3);
        stateMachine_0.AddState(new Hit(this), 4);
        stateMachine_0.AddState(new Die(this), 5);
        stateMachine_0.AddState(new AttackRun(this), 6);
        stateMachine_0.AddState(new Attack(this), 7);
        stateMachine_0.AddState(new BirdFly(this), 8);
        stateMachine_0.AddState(new BirdDie(this), 9);
        stateMachine_0.AddState(new Stun(this), 10);
        float_7 = Time.time;
        levelManager_0 = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        skinnedCollisionHelper_0 = GetComponentsInChildren<SkinnedCollisionHelper>();
    }

    public void InitBodyRender() {

    }
    public void InitView() {
        // On low performance the shadow and breathing layer are skipped.
        if(Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() ==PerformanceManager.PerformanceLevel.Low)
        {
            return;
        }

        if (ViewManager.IsCreated && animalData_0.animalType != AnimalData.AnimalType.Bird) {
            ViewManager.Instance.RegisterAnimalShadow(this);
        }
        if (animalData_0.animalType != AnimalData.AnimalType.Bird) {
            // Breathing loops on layer 12, which sits above the locomotion clips and blends with
            // them.
            AnimationState temp = animation["Breathe_Heartbeat"];
            if (temp != null) {
                temp.wrapMode = WrapMode.Loop;
                temp.layer = 12;
                animation.Play("Breathe_Heartbeat");
            }
        }
    }
    private void Start() {
        InitView();
        InitDisplay();
        prePosition = Vector3.zero;
        // Only an animal that has no state yet is grounded and put into Idle. An animal already
        // set up through Recycle keeps its state.
        if (stateMachine_0.mCurrentId == -1) {
            InitGround();
            stateMachine_0.SetState((int)Animal.AnimalState.Idle);
        }
        bool_0 = true;
    }

    /// <summary>
    /// The display lives under the UI root, not under the animal, so it has to be hidden here by
    /// hand.
    /// </summary>
    private void OnDisable() {
        if (DisplayGameObject != null) {
            DisplayGameObject.SetActiveRecursively(false);
        }
    }

    public void InitDisplay() {
        // One display per animal, parented to the first UIRoot.
        DisplayGameObject = Instantiate(Resources.Load("AnimDisplay")) as GameObject;
        GameObject temp = UIRoot.list_0[0].gameObject;
        DisplayGameObject.transform.parent = temp.transform;
        DisplayGameObject.transform.localScale = Vector3.one;
        if (DisplayGameObject != null) {
            SetAnimaPlay(DisplayGameObject);
        }
    }
    public void StartAttack() {
        if (!Boolean_0 && Boolean_6 && !bool_5) {
            stateMachine_0.SetState((int)Animal.AnimalState.AttackRun);
        }
    }
    public void SetGameEnd() {
        if (!Boolean_6) {
            return;
        }
        bool_5 = true;
    }
    public void Flee(int int_1, VectorXZ vectorXZ_1) {
        stateMachine_0.SetState((int)Animal.AnimalState.Flee, int_1, vectorXZ_1);
    }
    public void Fly() {
        stateMachine_0.SetState((int)Animal.AnimalState.Bird_Fly);
    }
    public void Notify(int int_1, params object[] object_0) {
        // Events 0 and 2 switch the music once per level in hunt mode. The music does not change
        // while the last-shot camera is playing.
        if (int_1 == 0 || int_1 == 2) {
            if (levelManager_0.Single_1 != 1f) {
                if (levelManager_0.LevelData_0.gameMode == LevelData.GameMode.Hunt_Mode) {
                    if (!SingletonUnity<PlayerCamera>.Instance.IsDoingLastShow()) {
                        SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Bgm_Animal_Run1, true, 1f, 0f, 0f);
                    }
                    levelManager_0.Single_1 = 1f;
                }
            }
        }
        stateMachine_0.Notify(int_1, object_0);
    }

    public bool HasAnim(AnimationType animationType_1) {
        int index = (int)animationType_1;
        // Guards against enum values beyond the name table. The name table must stay in
        // AnimationType order.
        if (index < string_0.Length) {
            return animation_0[string_0[index]] != null;
        }
        return false;
    }

    public AnimationState PlayAnim(AnimationType animationType_1) {
        return PlayAnim(animationType_1, WrapMode.ClampForever, -1f);
    }
    public AnimationState PlayAnim(AnimationType animationType_1, WrapMode wrapMode_0) {
        return PlayAnim(animationType_1, wrapMode_0, -1f);
    }
    public AnimationState PlayAnim(AnimationType animationType_1, float float_21) {
        return PlayAnim(animationType_1, WrapMode.ClampForever, float_21);
    }
    public bool IsAnimDone() {
        // A missing or disabled state counts as finished. With ClampForever, normalizedTime passes
        // 1 once the clip ends.
        return animationState_0 == null || !animationState_0.enabled || animationState_0.normalizedTime >= 1.0f;
    }
    public float GetAnimLength(AnimationType animationType_1) {
        string str = string_0[(int)animationType_1];
        if (animation_0 != null && !string.IsNullOrEmpty(str)) {
            AnimationState temp = animation_0[str];
            if (temp == null) {
                return 0.0f;
            }
            return temp.length;
        }
        return 0.0f;
    }
    public float GetAnimLength() {
        if (animationState_0 == null) {
            return 0.0f;
        }
        float temp = animationState_0.length;
        // Actual playing time: a 2 s clip at speed 0.5 lasts 4 s. Negative speeds count the same
        // as positive ones.
        return temp / Mathf.Abs(animationState_0.speed);
    }
    public void SetPlayAnimSpeed(float float_21) {
        if (animationState_0 != null) {
            animationState_0.speed = float_21;
        }
    }

    public AnimationState PlayAnim(AnimationType animationType_1, WrapMode wrapMode_0, float float_21) {
        int index = (int)animationType_1;
        string animName = string_0[index];
        if (animation_0 == null) return null;
        AnimationState animationState = animation_0[animName];
        if (animationState != null) {
            if (float_21 > 0f) {
                animation_0.CrossFade(animName, float_21);
            }
            else {
                animation_0.Play(animName);
            }
            // Time is reset to 0 and speed to 1 so that replaying the current clip restarts it. A
            // missing clip returns null and leaves the previous state as current.
            animationState.wrapMode = wrapMode_0;
            animationState.speed = 1f;
            animationState.time = 0f;
            this.animationState_0 = animationState;
            this.string_1 = animName;
            this.animationType_0 = animationType_1;
        } else {
            Debug.LogError("no Animal animation " + this.string_0[index]);
        }
        return animationState;
    }

    public bool AnimGo(int int_1, int int_2) {
        return AnimGo(int_1, int_2, VectorXZ.zero);
    }
    public bool AnimGo(int int_1, int int_2, int int_3) {
        return AnimGo(int_1, int_2, int_3, VectorXZ.zero);
    }
    public bool AnimGo(int int_1, int int_2, int int_3, VectorXZ vectorXZ_1) {
        // The path's last node becomes the destination, and movement uses mode int_2.
        Node[] arrayNode = NavPath.GetPath(int_1, node_0, int_3);
        if (arrayNode == null) {
            return false;
        }
        SettingMovePar(int_2, new NodeNavigation(this, arrayNode, arrayNode[arrayNode.Length - 1], vectorXZ_1));
        return true;
    }
    public bool AnimGo(int int_1, int int_2, VectorXZ vectorXZ_1) {
        Node[] arrayNode = NavPath.GetPath(node_0, int_2);
        if (arrayNode == null) {
            Debug.LogError("No Path!!!!!!!");
            return false;
        }
        SettingMovePar(int_1, new NodeNavigation(this, arrayNode, arrayNode[arrayNode.Length - 1], vectorXZ_1));
        return true;
    }

    public bool AnimGo(int int_1, Node node_1) {
        return AnimGo(int_1, node_1, VectorXZ.zero);
    }
    public bool AnimGo(int int_1, int int_2, Node node_1) {
        return AnimGo(int_1, int_2, node_1, VectorXZ.zero);
    }
    public bool AnimGo(int int_1, int int_2, Node node_1, VectorXZ vectorXZ_1) {
        Node[] arrayNode = NavPath.GetPath(int_1, node_0, node_1);
        if (arrayNode == null) {
            Debug.LogWarning( " Set Node No Path!!!!!!!");
            return false;
        }
        SettingMovePar(int_2, new NodeNavigation(this, arrayNode, node_1, vectorXZ_1));
        return true;
    }
    public bool AnimGo(int int_1, Node node_1, VectorXZ vectorXZ_1) {
        Node[] arrayNode = NavPath.GetPath(node_0, node_1);
        if (arrayNode == null) {
            Debug.LogWarning( " level Node No Path!!!!!!!");
            return false;
        }
        SettingMovePar(int_1, new NodeNavigation(this, arrayNode, node_1, vectorXZ_1));
        return true;
    }
    public void SetAdjustorNull() {
        for (int i = 0; i < adjustors.Length; i++) {
            adjustors[i] = null;
        }
    }
    public void SetAdjustor(Adjustor[] adjustor_0) {
        // Copies at most as many entries as adjustor_0 holds. More than 3 entries does not fit the
        // array set up in Awake.
        for (int i = 0; i < adjustor_0.Length; i++) {
            adjustors[i] = adjustor_0[i];
        }
    }
    /// <summary>
    /// Mode 0 is run, with max speed jittered by ±10%. Mode 1 is walk. Any other mode is a slow run
    /// at 60%. In that mode the start speed is scaled twice: a minSpeedRun of 5 starts at 1.8.
    /// </summary>
    public void SettingMovePar(int int_1, Navigation navigation_1) {
        navigation_0 = navigation_1;
        if (int_1 == 0) {
            Single_13 = animalData_0.maxSpeedRun * UnityEngine.Random.Range(0.90f, 1.10f);
            Single_14 = animalData_0.minSpeedRun;
            Single_9 = Single_14;
            Single_11 = animalData_0.accSpeedRun;
            Single_12 = animalData_0.deccSpeedRun;
            Single_17 = animalData_0.turnAccRun;
            Single_10 = Single_13;
        } else if (int_1 == 1) {
            Single_13 = animalData_0.maxSpeedWalk;
            Single_14 = animalData_0.minSpeedWalk;
            Single_9 = Single_14;
            Single_11 = animalData_0.accSpeedWalk;
            Single_12 = animalData_0.deccSpeedWalk;
            Single_17 = animalData_0.turnAccWalk;
            Single_10 = Single_13;
        } else {
            Single_13 = animalData_0.maxSpeedRun * UnityEngine.Random.Range(0.95f, 1.05f) * 0.6f;
            Single_14 = animalData_0.minSpeedRun * 0.6f;
            Single_9 = Single_14 * 0.6f;
            Single_11 = animalData_0.accSpeedRun * 0.6f;
            Single_12 = animalData_0.deccSpeedRun * 0.6f;
            Single_17 = animalData_0.turnAccRun * 0.6f;
            Single_10 = Single_13;
        }
        bool_2 = false;
    }
    /// <summary>
    /// Same speed setup as the overload above, but the current navigation is kept.
    /// </summary>
    public void SettingMovePar(int int_1) {
        if(int_1 == 0)
        {
            Single_13 = animalData_0.maxSpeedRun * UnityEngine.Random.Range(0.90f, 1.10f);
            Single_14 = animalData_0.minSpeedRun;
            Single_9 = Single_14;
            Single_11 = animalData_0.accSpeedRun;
            Single_12 = animalData_0.deccSpeedRun;
            Single_17 = animalData_0.turnAccRun;
            Single_10 = Single_13;
        }
        else if(int_1 == 1)
        {
            Single_13 = animalData_0.maxSpeedWalk;
            Single_14 = animalData_0.minSpeedWalk;
            Single_9 = Single_14;
            Single_11 = animalData_0.accSpeedWalk;
            Single_12 = animalData_0.deccSpeedWalk;
            Single_17 = animalData_0.turnAccWalk;
            Single_10 = Single_13;
        }
        else
        {
            Single_13 = animalData_0.maxSpeedRun * UnityEngine.Random.Range(0.95f, 1.05f) * 0.6f;
            Single_14 =  animalData_0.minSpeedRun * 0.6f;
            Single_9 = Single_14 * 0.6f;
            Single_11 = animalData_0.accSpeedRun * 0.6f;
            Single_12 = animalData_0.deccSpeedRun * 0.6f;
            Single_17 = animalData_0.turnAccRun * 0.6f;
            Single_10 = Single_13;
        }
        bool_2 = false;
    }

    VectorXZ CalcuDirection() {
        VectorXZ vectorXZ = navigation_0.CalculateDirection(this);
        // Null slots in adjustors are skipped. SetAdjustorNull clears all three slots.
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
    /// Moves Single_9 toward the target speed, rising by Single_11 per second or falling by
    /// float_22 per second. It is clamped at the target so it never overshoots.
    /// </summary>
    void UpdateSpeed(float float_21, float float_22) {
        if (float_21 > Single_9) {
            Single_9 += Single_11 * Time.deltaTime;
            if (Single_9 > float_21) {
                Single_9 = float_21;
            }
        } else {
            Single_9 -= float_22 * Time.deltaTime;
            if (Single_9 < float_21) {
                Single_9 = float_21;
            }
        }
    }
    /// <summary>
    /// Returns false when the turn rate Single_15 is zero or points away from the target, so the
    /// caller accelerates toward the target.
    /// </summary>
    bool IsNeedChangeTurnAcc(float float_21, float float_22, float float_23, bool bool_9) {
        if (float_21 > 0f) {
            if (float_22 > 0f) {
                // Stopping-distance test: with turn rate v (float_22), turn acceleration a
                // (float_23) and remaining angle d (float_21), the turn can keep speeding up while
                // v² <= 2·a·d. For example, v=90, a=180, d=30 gives 8100 <= 10800, so it keeps
                // accelerating. Once the turn could no longer stop in time, or bool_9 forces it,
                // this returns true and the caller brakes.
                if (float_22 * float_22 <= 2f * float_23 * float_21 && !bool_9) {
                    return false;
                }
                return true;
            } else {
                return false;
            }
        } else if (float_21 < 0f) {
            if (float_22 < 0f) {
                if (float_22 * float_22 <= 2f * float_23 * -float_21 && !bool_9) {
                    return false;
                }
                return true;
            } else {
                return false;
            }
        } else {
            // A remaining angle of exactly zero always asks for braking.
            return true;
        }
    }
    public void StopAnimalDebugAuto() {

    }
    IEnumerator Stop1(float float_21) {
        // Saves Boolean_7 and the clip speed, freezes both for float_21 seconds, then restores
        // them.
        bool bool_9 = Boolean_7;
        Boolean_7 = true;
        float speed = 0f;
        if (AnimationState_0 != null) {
            speed = AnimationState_0.speed;
            AnimationState_0.speed = 0f;
        }
        yield return new WaitForSeconds(float_21);
        Boolean_7 = bool_9;
        if (AnimationState_0 != null) {
            AnimationState_0.speed = speed;
        }

    }

    void AnimTurn(float float_21, float float_22, bool bool_9) {
        float temp;
        // float_23 is the signed shortest angle to the target heading. Its sign picks which way
        // Single_15 is pushed.
        float float_23 = MathUtil.WrapDegrees(float_22 - float_21);
        if (Mathf.Abs(float_23) < float.Epsilon) {
            Single_15 = 0f;
        }
        else if (float_23 > 0) {
            if (IsNeedChangeTurnAcc(float_23, Single_15, Single_17, bool_9)) {
                temp = Single_17 * Time.deltaTime;
                // Braking uses 0.9 of the turn acceleration, so slowing down is gentler than
                // speeding up.
                Single_15 -= temp * 0.9f;
            }
            else {
                temp = Single_17 * Time.deltaTime;
                Single_15 += temp;
            }
        }
        else if (!IsNeedChangeTurnAcc(float_23, Single_15, Single_17, bool_9)) {
            temp = Single_17 * Time.deltaTime;
            Single_15 -= temp;
        }
        else {
            temp = Single_17 * Time.deltaTime;
            Single_15 += temp * 0.9f;
        }
        // A sign change of RotationDir between before and after the step means this frame passed
        // the target. The heading then snaps to the target and the turn rate resets, so the animal
        // never swings past it.
        float temp1 = MathUtil.RotationDir(float_21, float_22);
        float_21 += Single_15 * Time.deltaTime;
        if (MathUtil.RotationDir(float_21, float_22) * temp1 <= 0) {
            float_21 = float_22;
            Single_15 = 0f;
        }
        Single_16 = float_21;
    }

    public bool DoMoreDetect(Ray ray_0, ref List<HitResult> list_1) {
        int length = skinnedCollisionHelper_0.Length;
        List<SkinnedCollisionHelper.HitInfo> temp = new List<SkinnedCollisionHelper.HitInfo>();
        if (AnimalData_0.animalType == AnimalData.AnimalType.Bird) {

            HitResult current = new HitResult();
            current.string_0 = "Body";
            AddUniqList(list_1, current);
            return true;
        }
        // The list is cleared for non-bird animals only. The bird branch above adds to whatever
        // the list already holds.
        list_1.Clear();
        for (int i = 0; i < length; i++) {
            SkinnedCollisionHelper current_01 = skinnedCollisionHelper_0[i];
            temp.Clear();
            if (current_01.RayCast(ray_0, ref temp)) {
                int length2 = temp.Count;
                for (int j = 0; j < length2; j++) {
                    HitResult current = new HitResult();
                    string string_0_1 = current_01.FindRegionByTextureCoordinate(temp[j].vector2_0);
                    current.hitInfo_0 = temp[j];
                    current.string_0 = string_0_1;
                    AddUniqList(list_1, current);
                }
            }
        }
        // Antler colliders are tested only when no skinned region was hit, and at most one antler
        // entry is added.
        if (list_1.Count == 0 && antlerColliderArray != null) {
            RaycastHit raycastHit;
            for (int num = 0; num < antlerColliderArray.Length; num++) {
                if (antlerColliderArray[num].Raycast(ray_0, out raycastHit, float.MaxValue)) {
                    HitResult current = new HitResult();
                    current.string_0 = "Anlter";
                    SkinnedCollisionHelper.HitInfo current2 = new SkinnedCollisionHelper.HitInfo();
                    current2.float_0 = raycastHit.distance;
                    current2.vector3_0 = raycastHit.point;
                    current.hitInfo_0 = current2;
                    AddUniqList(list_1, current);
                    break;
                }
            }
        }
        return list_1.Count != 0;
    }
    /// <summary>
    /// Keeps one entry per region name; the first hit for a name wins. Matching is exact and
    /// case-sensitive.
    /// </summary>
    void AddUniqList(List<HitResult> list_1, HitResult hitResult_0) {
        int num = 0;
        int count = list_1.Count;
        for (num = 0; num < count; num++) {
            if (list_1[num].string_0.Equals(hitResult_0.string_0)) {
                break;
            }
        }
        if (num == count) {
            list_1.Add(hitResult_0);
        }
    }
    void UpdateAnimSpeed() {
        if (Boolean_1) {
            // Animation playback speed follows the ratio of current speed to Single_10. At half
            // speed the animation plays at 0.5.
            float temp = Single_9 / Single_10;
            SetPlayAnimSpeed(temp);
        }
    }

    /// <summary>
    /// The speed is kept so EndLastShow can restore it. A tiny value is used instead of 0 because
    /// GetAnimLength divides by the speed.
    /// </summary>
    public void StartLastShow() {
        float_11 = -1f;
        if (animationState_0 != null) {
            float_11 = animationState_0.speed;
        }
        isStartLastShow = true;
        SetPlayAnimSpeed(0.0001f);
    }

    public void EndLastShow() {
        isStartLastShow = false;
        // A float_11 of -1 means no animation state was captured, so nothing is restored.
        if (animationState_0 != null && float_11 >= 0f) {
            animationState_0.speed = float_11;
        }
    }
    void UpdateAnimPositon() {

        // Nothing moves while bool_2 is set or the last-shot show is running. Recycle sets bool_2,
        // and SettingMovePar clears it.
        if (!bool_2 && !isStartLastShow) {


            VectorXZ vectorXZ = CalcuDirection();
            float float_ = MathUtil.Heading(vectorXZ);
            AnimTurn(Single_16, float_, Boolean_10);
            // With Boolean_10 set the target speed is zero, so the animal slows to a stop.
            float float_0 = Boolean_10 ? 0f : Single_13;
            UpdateSpeed(float_0, Single_12);
            // Movement follows the current facing, not the desired direction. AnimTurn closes that
            // gap over time.
            VectorXZ vectorXZ2 = this.VectorXZ_0 * Single_9 * Time.deltaTime;
            Vector3_1 += vectorXZ2.toVector3();
            UpdateAnimSpeed();
            // Ground snapping runs after the XZ move, and before the velocity is measured so that
            // measurement sees the final position.
            UpdateGround();
            UpdateSpeed();
        }
    }
    void UpdateSpeed() {
        Vector3 temp;
        // Vector3.zero marks "no previous position", so the first frame reports zero velocity.
        // Only horizontal velocity is kept.
        if (prePosition == Vector3.zero) {
            temp = Vector3_1;
        }
        else {
            temp = prePosition;
        }
        Vector3 temp1 = (Vector3_1 - temp) / Time.deltaTime;
        temp1.y = 0;
        vector3_0 = temp1;
        prePosition = Vector3_1;
    }

    public static bool GetGroundPointInfo(VectorXZ vectorXZ_1, int int_1, out RaycastHit raycastHit_0) {
        // The ray starts 50 units up over the XZ point and reaches 200 units down. Ground is only
        // found between y=50 and y=-150, and only on the layers in the int_1 mask.
        Vector3 v3 = vectorXZ_1.toVector3(50);
        Ray temp = new Ray(v3, Vector3.down);
        return Physics.Raycast(temp, out raycastHit_0, 200, int_1);
    }
    public void InitGround() {
        RaycastHit info;
        // If no ground is hit, the position and pitch stay as they are.
        if (!GetGroundPointInfo(Vector3_1, 2048, out info)) {
            return;
        }
        Vector3_1 = info.point;
        float rotationY = MathUtil.WrapDegrees(transform.eulerAngles.y);
        Vector3 forward = MathUtil.HeadingToVector3(rotationY);
        // Removes the part of the ground normal along the animal's right axis. Only the slope
        // along its heading then tilts the body; sideways slope is ignored.
        Vector3 v3 = (info.normal - Vector3.Project(info.normal, transform.right)).normalized;
        float radian = MathUtil.Pitch(v3);
        float temp;
        // The branch depends on whether the slope rises or falls ahead of the animal, and sets the
        // sign of the pitch to match.
        if (Vector3.Dot(forward, v3) > 0f) {
            temp = 90f - radian;
        }
        else {
            temp = radian - 90f;
        }
        float angleX = temp;
        // float.MaxValue marks "no pitch yet". The first ground sample is applied at once, and
        // later ones are eased in with SmoothDamp over about 0.1 s. Recycle sets the marker again
        // so a reused animal does not ease in from its old slope.
        if (float_0 == float.MaxValue) {
            float_0 = angleX;
        }
        else {
            float_0 = Mathf.SmoothDamp(float_0, angleX, ref float_12, 0.1f);
        }
        Vector3 temp1 = transform.localEulerAngles;
        temp1.x = float_0;
        transform.localEulerAngles = temp1;
    }
    public void UpdateGround() {
        RaycastHit info;
        if (!GetGroundPointInfo(Vector3_1, 2048, out info)) {
            return;
        }
        Vector3 point = info.point;
        Vector3_1 = point;
        float rotationY = MathUtil.WrapDegrees(transform.eulerAngles.y);
        Vector3 forward = MathUtil.HeadingToVector3(rotationY);
        Vector3 v3 = (info.normal - Vector3.Project(info.normal, transform.right)).normalized;
        float radian = MathUtil.Pitch(v3);
        float temp;
        if (Vector3.Dot(forward, v3) > 0f) {
            temp = 90f - radian;
        }
        else {
            temp = radian - 90f;
        }
        float angleX = temp;
        if (float_0 == float.MaxValue) {
            float_0 = angleX;
        }
        else {
            float_0 = Mathf.SmoothDamp(float_0, angleX, ref float_12, 0.1f);
        }
        Vector3 temp1 = transform.localEulerAngles;
        temp1.x = float_0;
        transform.localEulerAngles = temp1;
    }
    /// <summary>
    /// Attack may start only if no other animal is attacking or running to attack. Any other animal
    /// that is closer to the player, may attack and has Boolean_6 set also blocks it.
    /// </summary>
    public static bool isCanStartAttack(Animal animal_0) {
        Vector3 temp = SingletonUnity<PlayerCamera>.Instance.transform.position;
        float num = (temp - animal_0.Vector3_1).sqrMagnitude;
        List<Animal> aninaList = Animal.List;
        for (int i = 0; i < aninaList.Count; i++) {
            Animal item = aninaList[i];
            if (animal_0 != item) {
                if (item.Boolean_3) {
                    return false;
                }
                float temp1 = (temp - item.Vector3_1).sqrMagnitude;
                if (num > temp1 && item.AttackPlayer && item.Boolean_6) {
                    return false;
                }
            }
        }
        return true;
    }
    private void Update() {
        UpdateAnimInfo();
        stateMachine_0.Update();
        UpdateAnimPositon();
    }
    public static void SettingBoundEnable(bool bool_9) {
        List<Animal> aninaList = Animal.List;
        for (int i = 0; i < aninaList.Count; i++) {
            // The enabled flag is written only when it actually changes.
            if (aninaList[i].Collider_0 != null) {
                if (aninaList[i].Collider_0.enabled != bool_9) {
                    aninaList[i].Collider_0.enabled = bool_9;
                }
            }
        }
    }
    /// <summary>
    /// Walks from newest to oldest. With bool_9 set, killing shots are skipped. Returns null when
    /// the list is empty or every shot is skipped.
    /// </summary>
    public ShotInfo GetLastShotInfo(bool bool_9) {
        int num = list_0.Count - 1;
        for (int i = num; i > -1; i--) {
            if (bool_9 && list_0[i].bool_1) {
                continue;
            }
            return list_0[i];
        }
        return null;
    }
    /// <summary>
    /// Null or empty names map to Body. Any name containing Brain maps to Head, and any name
    /// containing Heart maps to Body. All other names pass through unchanged.
    /// </summary>
    public BodyData GetOrganBodyData(string string_2) {
        string tempString;
        if (string.IsNullOrEmpty(string_2)) {
            tempString = "Body";
        }
        else {
            if (string_2.Contains("Brain")) {
                tempString = "Head";
            }
            else {
                if (string_2.Contains("Heart")) {
                    tempString = "Body";
                }
                else {
                    tempString = string_2;
                }
            }
        }
        return DataManager.GetBodyData(tempString);
    }

    public BodyData GetTargetBodyData(string string_2) {
        string tempString = "Body";
        return DataManager.GetBodyData(tempString);
    }
    /// <summary>
    /// Returns true when part bodyData_1 may replace the current part bodyData_0. Brain overrides
    /// anything except Heart and Lung. Heart overrides anything except Head, Brain and Lung. Lung
    /// overrides anything except Head, Brain and Heart. Body, Neck or Head override only Leg, Tail
    /// or Antler. Every other part never overrides.
    /// </summary>
    public bool isContainsBodyData(BodyData bodyData_0, BodyData bodyData_1) {
        if (bodyData_1.BodyName.Contains("Brain")) {
            if (!bodyData_0.BodyName.Contains("Heart") && !bodyData_0.BodyName.Contains("Lung")) {
                return true;
            }
            return false;
        }
        else if (bodyData_1.BodyName.Contains("Heart")) {
            if (!bodyData_0.BodyName.Contains("Head") && !bodyData_0.BodyName.Contains("Brain") && !bodyData_0.BodyName.Contains("Lung")) {
                return true;
            }
            return false;
        }
        else if (bodyData_1.BodyName.Contains("Lung")) {
            if (!bodyData_0.BodyName.Contains("Head") && !bodyData_0.BodyName.Contains("Brain") && !bodyData_0.BodyName.Contains("Heart")) {
                return true;
            }
            return false;
        }
        else if (bodyData_1.BodyName.Contains("Body") || bodyData_1.BodyName.Contains("Neck") || bodyData_1.BodyName.Contains("Head")) {
            if (bodyData_0.BodyName.Contains("Leg") || bodyData_0.BodyName.Contains("Tail") || bodyData_0.BodyName.Contains("Antler")) {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Picks the hit point closest to the camera among Body, Neck and Head hits. If there are none,
    /// it uses the closest hit that is not Heart, Lung or Brain. Returns Vector3.zero when nothing
    /// qualifies.
    /// </summary>
    public static Vector3 GetShowBloodHitPoint(List<HitResult> list_1) {
        Vector3 vector = Vector3.zero;
        float num = float.MaxValue;
        Vector3 vector3_ = SingletonUnity<PlayerCamera>.Instance.Vector3_1;
        int num1 = 0;
        List<HitResult> bodyList = new List<HitResult>();
        for (num1 = 0; num1 < list_1.Count; num1++) {
            if (isUseBodyPart(list_1[num1].string_0)) {
                bodyList.Add(list_1[num1]);
            }
        }
        if (bodyList.Count == 0) {
            bodyList = list_1;
            for (num1 = 0; num1 < bodyList.Count; num1++) {
                if (isUseBodyPart1(bodyList[num1].string_0)) {
                    float num2 = Vector3.SqrMagnitude(vector3_ - bodyList[num1].hitInfo_0.vector3_0);
                    if (num2 < num) {
                        num = num2;
                        vector = bodyList[num1].hitInfo_0.vector3_0;
                    }
                }
            }
        } else {
            for (num1 = 0; num1 < bodyList.Count; num1++) {
                float num3 = Vector3.SqrMagnitude(vector3_ - bodyList[num1].hitInfo_0.vector3_0);
                if (num3 < num) {
                    num = num3;
                    vector = bodyList[num1].hitInfo_0.vector3_0;
                }
            }
        }
        return vector;
    }
    public static bool isUseBodyPart(string string_2) {
        if (!string_2.Contains("Body") && !string_2.Contains("Neck") && !string_2.Contains("Head")) {
            return false;
        }
        return true;
    }

    public static bool isUseBodyPart1(string string_2) {
        if (!string_2.Contains("Heart") && !string_2.Contains("Lung") && !string_2.Contains("Brain")) {
            return true;
        }
        return false;
    }

    public void NotifyHit() {
        // Forces a kill with no damage roll. It records a Body shot flagged as killing and scores
        // plain KillValue.
        if (float_9 <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.float_1 = Time.time;
        current.float_0 = 0f;
        current.bool_0 = SingletonUnity<ViewManager>.Instance.ViewMode_0 == InfraredManager.ViewMode.Infrared;
        current.list_0 = null;
        current.bodyData_0 = DataManager.GetBodyData("Body");
        float_9 = 0f;
        current.float_2 = AnimalData_0.KillValue;
        current.bool_1 = true;
        list_0.Add(current);
    }
    public void NotifyNearKill() {
        if (float_9 <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.float_1 = Time.time;
        current.float_0 = 0f;
        current.bool_0 = SingletonUnity<ViewManager>.Instance.ViewMode_0 == InfraredManager.ViewMode.Infrared;
        current.list_0 = null;
        // GetTargetBodyData ignores its argument and always returns the Body entry.
        current.bodyData_0 = GetTargetBodyData(levelManager_0.LevelData_0.OrgameName);
        float_9 = 0f;
        current.float_2 = AnimalData_0.KillValue;
        current.bool_1 = true;
        list_0.Add(current);
    }
    /// <summary>
    /// 特殊处理
    /// </summary>
    public void SpecialProcessingHit(bool bool_9) {
        // bool_4 is cleared on the first kill, so the death handling, kill message and Die state
        // run only once.
        if (!bool_4) {
            return;
        }
        Messager.onAnimalHit(this, GetLastShotInfo(false).list_0, false);
        if (bool_4) {
            bool_4 = false;
            float_8 = Time.time;
            if (this.animalData_0.animalType == AnimalData.AnimalType.Bird)
            {
                stateMachine_0.Notify(1, 0);
            }
            else
            {
                stateMachine_0.SetState((int)Animal.AnimalState.Die);
            }
            Messager.onAnimalKilled(this);
            SetAnimalInfraredMode();
        }
    }

    public void RecyleNearKillAnimal(float float_21)
    {
        StartCoroutine(WaitRecyleNearKillAnimal(float_21));
    }

    IEnumerator WaitRecyleNearKillAnimal(float float_21) {
        yield return new WaitForSeconds(float_21);
        Singleton<AnimalFactroy>.Instance.DestroyAnimal(this);

    }
    
    public void NotifyHit(Weapon.WeaponShotInfo weaponShotInfo_0, List<Animal> list_1, ref bool bool_9) {
        // Hits on an animal that is already dead are ignored and not recorded.
        if (float_9 <= 0f) {
            return;
        }
        ShotInfo current = new ShotInfo();
        current.float_1 = Time.time;
        current.float_0 = 0f;
        current.bool_0 = SingletonUnity<ViewManager>.Instance.ViewMode_0 == InfraredManager.ViewMode.Infrared;
        List<HitResult> list_2 = weaponShotInfo_0.list_0;
        BodyData bodyData1 = null;
        BodyData bodyDatas = null;
        bool isFind = false;
        // Damage is the largest single value over all hit parts, not their sum. A shot through
        // Body (×1) and Leg (×0.5) deals weapon damage × 1.
        for (int i = 0; i < list_2.Count; i++) {
            bodyData1 = DataManager.GetBodyData(list_2[i].string_0);
            if (bodyData1 != null) {
                // Outside infrared view, organ parts marked isUseInfrared are replaced by their
                // outer part (Brain becomes Head, Heart becomes Body). The name is written back
                // into the shared hit list, so later readers of that list see the outer part too.
                if (!current.bool_0 && bodyData1.isUseInfrared == 1) {
                    bodyData1 = GetOrganBodyData(bodyData1.BodyName);
                    list_2[i].string_0 = bodyData1.BodyName;
                }
                float temp1 = weaponShotInfo_0.float_0 * bodyData1.DamgeMultiple;
                if (temp1 > current.float_0) {
                    current.float_0 = temp1;
                }
                // Choosing the reported part: until a level goal part is found, each part
                // overwrites the previous one. The first goal part found wins. After that, a later
                // part replaces it only when isContainsBodyData allows it.
                if (levelManager_0.IsShotGoalPart(bodyData1.BodyName) && !isFind) {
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
        current.list_0 = list_2;
        current.bodyData_0 = bodyDatas;
        // Health may go negative here. It is clamped to 0 below once the shot counts as a kill.
        float_9 -= current.float_0;
        current.float_2 = AnimalData_0.KillValue * bodyDatas.DamgeMultiple;
        // Birds die from any hit, whatever damage is left.
        if (float_9 <= 0f || animalData_0.animalType == AnimalData.AnimalType.Bird) {
            current.bool_1 = true;
            // bool_9 tells the caller whether this kill started the last-shot camera.
            bool_9 = isLastShot(list_1, current);
            float_9 = 0f;
            // A killing shot scores KillValue once more on top of the part-weighted value.
            current.float_2 += AnimalData_0.KillValue;
        }
        else {
            current.bool_1 = false;
            bool_9 = false;
        }
        list_0.Add(current);
    }
    public void ProcessingHit(bool bool_9) {
        if (!bool_4) {
            return;
        }
        // Needs at least one recorded shot, so it must follow a NotifyHit that added one.
        Messager.onAnimalHit(this, GetLastShotInfo(false).list_0, bool_9);
        if (this.animalData_0.animalType == AnimalData.AnimalType.Bird)
        {
            if (bool_4)
            {
                float_9 = 0f;
                bool_4 = false;
                float_8 = Time.time;
                stateMachine_0.Notify(1, 0);
                Messager.onAnimalKilled(this);
            }
        }
        else if (float_9 <= 0f && bool_4) {
            bool_4 = false;
            float_8 = Time.time;
            Messager.onAnimalKilled(this);

            stateMachine_0.SetState((int)Animal.AnimalState.Die);
           
            SetAnimalInfraredMode();
        }
        else if (bool_4 && float_9 > 0f && !SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.TRUCK_STATE) && !SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE)) {
            stateMachine_0.Notify(1, 0);
        }
        // The hit sound plays for every processed hit while the animal was still alive when this
        // call began.
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Bullet_Hit);
    }

    public void SetAnimalInfraredMode()
	{
		if (infraredManager_0 == null) {
			infraredManager_0 = GetComponent<InfraredManager>();
		}

        if (infraredManager_0 != null) {
            infraredManager_0.SetAnimalDie();
        }
	}

    bool isLastShot(List<Animal> list_1, ShotInfo shotInfo_0)
    {
        if (SingletonUnity<PlayerCamera>.IsCreated && !SingletonUnity<PlayerCamera>.Instance.IsDoingLastShow() && this.isNeedStartLastCamera(shotInfo_0)) {
            SingletonUnity<PlayerCamera>.Instance.StartLastShow(this, list_1, shotInfo_0);
            return true;
        }
        return false;
    }
    bool isNeedStartLastCamera(ShotInfo shotInfo_0)
    {
        LevelManager.AllShotInfo allShotInfo = new LevelManager.AllShotInfo();
        allShotInfo.animalData = AnimalData_0;
        allShotInfo.isKill = true;
        allShotInfo.shotInfo = shotInfo_0;
        return levelManager_0.isNeedStartLastCamera(allShotInfo);
    }
    bool isGetGoal() {
        return true;
    }
    public void SetPlace(Node node_1) {
        SetNode(node_1);
        VectorXZ vectorXZ_0 = node_1.GetRandomEmptyPosition(Single_8);
        Vector3_1 = vectorXZ_0.toVector3();
        // Reseeds Unity's global Random from the clock, which affects every later Random call in
        // the game.
        UnityEngine.Random.seed = (int)DateTime.UtcNow.Ticks;
        transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
        InitGround();
    }
    public void SetNode(Node node_1) {
        // Keeps each node's occupant list in step with node_0. Passing null just leaves the
        // current node.
        if (node_1 != node_0) {
            if (node_0 != null) {
                node_0.List_1.Remove(this);
            }
            if (node_1 != null) {
                node_1.List_1.Add(this);
            }
            node_0 = node_1;
        }
    }

    public void TestNotifyHit() {
        stateMachine_0.Notify(1, 0);
    }
    public void TestNotifyHitWalk() {
        ShotInfo current = new ShotInfo();
        current.float_1 = Time.time;
        current.float_0 = 0f;
        BodyData bodyData = DataManager.GetBodyData("Leg");
        current.bodyData_0 = bodyData;
        list_0.Add(current);
        stateMachine_0.Notify(1, 0);
    }

    public override void OnDestroy() {
        base.OnDestroy();
        // The display is not a child of this object, so it is destroyed separately.
        if (transform_0 != null) {
            Destroy(transform_0.gameObject);
            transform_0 = null;
        }
        levelManager_0 = null;
        // Removes this animal from its node's occupant list.
        SetNode(null);
    }
    public GameObject DisplayGameObject;
    LevelManager levelManager_0;
    float float_12;
    InfraredManager infraredManager_0;

    private int int_0;

    string[] string_0 = new string[] { "Breathe_Heartbeat", "DeathFront", "DeathLeft", "DeathRight", "HitToRun", "HitToWound", "Idle1", "Idle2", "Idle3", "Idle4", "IdleToWalk", "Run", "RunDeath", "RunDeathHeadLeft", "RunDeathHeadRight", "RunHitToWounded", "HitToRun", "Vigilance", "VigilanceToDeath", "Walk", "WalkToIdle", "WoundedWalkHitReact", "WoundedWalk", "fly", "Glide", "HitToDrop", "Impact", "Drop", "Attack", "AttackDeath", "HitTurn", "TurnToIdle", "TurnLeft", "TurnRight", "Stun"
	};

    bool bool_0 = false;
    bool bool_2 = true;
    VectorXZ vectorXZ_0 = VectorXZ.zero;
    public UnityEngine.Vector3 prePosition = UnityEngine.Vector3.zero;
    float float_0 = 3.40282347E+38f;
    float float_1;
    float float_2 = 5;
    [SerializeField]
    float float_3 = 0.8f;
    [SerializeField]
    float float_4 = 0.5f;
    [SerializeField]
    float float_5 = 0.5f;
    Vector3 vector3_0 = UnityEngine.Vector3.zero;
    public Adjustor[] adjustors;
    bool bool_1;
    public bool isStartLastShow;
    Collider collider_0;
    Collider collider_1;
    bool bool_4 = true;
    float float_6 = 1f;
    float float_7;
    float float_8;
    float float_9 = 100f;
    float float_10 = 100f;

    float float_11 = -1f;
    public bool AttackPlayer ;
    public bool IsEnemy { get { return AttackPlayer; } }
    bool bool_5;
    [SerializeField]
    bool bool_3;
    [SerializeField]
    Node node_0;
    List<ShotInfo> list_0 = new List<ShotInfo>();
    public bool isShowCaseAnimal;

    Transform transform_0;
    GameObject gameObject_0;
    Transform transform_1;
    GameObject gameObject_1;
    Transform transform_2;
    UISlider uislider_0;
    UISlider uislider_1;
    UILabel uilabel_0;
    UILabel uilabel_1;
    AnimalData animalData_0;
    StateMachine<Animal> stateMachine_0;
    AnimalAudioData animalAudioData_0;
    Animation animation_0;
    AnimationState animationState_0;
    AnimationType animationType_0;
    string string_1;
    Navigation navigation_0;
    bool bool_6;
    bool bool_7;
    bool bool_8;
    float float_13;
    float float_14;
    float float_15;
    float float_16;
    float float_17;
    float float_18;
    float float_19;
    float float_20;
    SkinnedCollisionHelper[] skinnedCollisionHelper_0;
}
