/*
 * Drives one camera through the modes held in currentCameraState. These are an orbiting showcase
 * around a spawned target animal, path-following play with touch look and sway, a slow-motion shot
 * that follows the bullet, and a timed turn toward an attacked animal. Update switches on the
 * state each frame. FixedUpdate decays the jolt and runs a recoil spring, and UpdateTransform adds
 * both on top of the path pose. The bullet sequence runs StartLastShow, then Init and InitBullet,
 * then NextFrame one frame later, then MyUpdate stages 0 to 2, and returns to Play through
 * EndLastShow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCamera : SingletonUnity<PlayerCamera>
{
 /// <summary>
 /// Raw pose from CameraPath.Evaluate in UpdateTransform, before view, noise, recoil and jolt
 /// offsets are added.
 /// </summary>
 private Vector3 mLastPos = Vector3.zero;
 private Quaternion mPreRot = Quaternion.identity;
 /// <summary>
 /// Touch delta summed by OnTouchInput: x comes from vertical drag and feeds pitch, y from
 /// horizontal drag and feeds yaw; each Play frame uses it and then clears it.
 /// </summary>
 private Vector2 mTouchVelo = Vector2.zero;
 /// <summary>
 /// Euler offset from touch look, kept inside the path's look limits by ClampView.
 /// </summary>
 private Vector3 mViewOffset = Vector3.zero;
 private float mPathMoveSpeed = 2.5f;
 private Vector3 mNoise = Vector3.zero;
 [SerializeField]
 private float mShakeSpeed = 2F;
 [SerializeField]
 private float mShakeSpeed_Vertical = 2F;
 /// <summary>
 /// Starting at 90 degrees makes the cosine sway begin at zero, matching the sine axis that starts
 /// at phase 0.
 /// </summary>
 private float mPhase = 90F;
 private float mPhase_Vertical;
    [SerializeField] private CameraPath mCameraPath;
 [SerializeField]
 private float mShake = 1F;
 [SerializeField]
 private float mShakeAmplitude = 1F;
 [SerializeField]
 private float mShakeAmplitude_Vertical = 1F;
 private float mTouchMaxMagnitude = 30F;
 private float mTouchMinMagnitude = 3F;
 private float mTouchMinScale = 0.1F;
 private float mTouchMaxScale = 1F;
 private float mTouchVelocity;
    /// <summary>
    /// Requested path direction (-1, 0 or 1); CameraMove resets it to 0 after each step.
    /// </summary>
    [SerializeField] private int mMoveDirection = 1;
 /// <summary>
 /// A negative value means no time-scale ramp is running; SetGameSpeed with three arguments sets it
 /// to 0 to start one.
 /// </summary>
 private float mTotalChangeTime = - 1F;
 private int mRotNegativeLimit = - 40;
 private int mRotPositiveLimit = 40;
 /// <summary>
 /// Look limits filled by CameraPath.Evaluate; UpdateLookConstraints turns indices 2 and 0
 /// (negated) into lower bounds and 3 and 1 into upper bounds.
 /// </summary>
 private float[] path_constraints = new float[4];
 private Quaternion mTargetRotation = Quaternion.identity;
 private Quaternion mCurrentRotation = Quaternion.identity;
 public float moveSpeed = 1.2F;
 public float rotationAngel = 10F;
 private float mShowDuration = 12F;
 private float mShowDirection = 1F;
 /// <summary>
 /// Car position relative to the camera's path point; Awake swaps in mCarOffsetReserve when the
 /// level is reversed.
 /// </summary>
 private Vector3 mCarOffset = new Vector3(4.5F, - 2.1F, 0.5F);
 private Vector3 mCarOffsetReserve = new Vector3(1.25F, - 2.1F, 0.75F);
 private Vector3 mLookTarget = Vector3.zero;
 private Vector3 mBodyCenter = Vector3.zero;
 public State currentCameraState = State.Play;
 /// <summary>
 /// currentFov is divided by this before it reaches either camera.
 /// </summary>
 private float mFovDivisor = 1F;
 private Vector3 mShotHitPoint = Vector3.zero;
 /// <summary>
 /// Recoil spring state: the impulse decays in UpdateUnderDamping and feeds mShakeVelocity, which
 /// UpdateTransform adds to the Euler angles.
 /// </summary>
 private Vector3 mShakeImpulse = Vector3.zero;
 private Vector3 mJoltVector = Vector3.zero;
 private Vector3 mJoltOffset = Vector3.zero;
 private float mShakeDistance = 2F;
 private Vector3 mShakeVelocity = Vector3.zero;
 private float mSpringConstructor = 50F;
 /// <summary>
 /// Bullet sequence sub-phase: -1 before launch, 0 on the launch frame, 1 in flight.
 /// </summary>
 private int mBulletPhase = - 1;
 private float mBulletStartTime = 0.06F;
 private float mBulletSpin = 200F;
 private float mBulletDelay = 0.075F;

 public AnimationCurve BulletMotionCurve;
 public AnimationCurve CameraMotionCurve;
 public Transform carTransform;
 private Vector3 mBulletFrom;
 private Vector3 mBulletTo;
 private Vector3 mCameraFrom;
 private Vector3 mCameraTo;
 /// <summary>
 /// Bullet sequence stage for MyUpdate: -1 idles, 0 is the bullet flight, 1 snaps to the target, 2
 /// orbits the target until the end.
 /// </summary>
 private int mLastShowStep;
 private Animal mTargetAnimal;
 private List<Animal> mHitAnimals;
 private Animal.ShotInfo mShotInfo;
 private GameObject mBullet;
 private GameObject mMuzzleFlash;
 private float mElapsedTime;
 private float mBulletFlightTime;
 private float currentPos;
 private float deltaX;
 private float deltaY;
 private float deltaZ;
 private float deltaW;
 private float mCycle;
 private float mFinishTime;
 private float mFinishDuration;
 private float mFromSpeed;
 private float mToSpeed;
 private float mDurationTime;
 private float mUnscaledDelta;
 private float mGasSlowPhase;
 private float mLastTimeSpeedTime;
 private float mAttackTime;
 private float mTime;
 private float mShowTime;
 private float mShowBaseYaw;
 private Vector3 mShowLookPoint;
 private Vector3 mShowOffset;
 private WeaponData mWeaponData;
 private Vector3 mLastShowCameraPos;
 private float mLastShowTime;
 private float mTargetFov;
 private float mLastShowFov;
 private int mFinishStep;
 private ParticleSystem[] mMuzzleParticles;
 private Vector3 mPrevPosition;
 private Vector3 mAttackPosition;
 private Quaternion mLookCurrentRotation;
 private Camera mCameraLast;
 private Camera mCameraLastProper;
 private float originalCameraFov;
 private float currentFov;
 private float leastCameraFov;
 private float mostCameraFov;
 private Vector3 mLastShowStartPos;
 private Vector3 mAcceleration;
 private float mJoltTime;
 private float mJoltElapsed;
 private float mBulletDistance;
 private float mCameraDistance;
 private Vector3 mCameraToBullet;
 private float mBulletTime;
 private float mBulletRestTime;
 private float mBulletProgress;
 private float mCameraProgress;
 private float mBulletSpeed;
 private Vector3 mShotDirection;
 private float mBulletSizeRatio;
 private Transform mMuzzleTransform;
 private int mBulletState;
 private Weapon mWeapon;
 private MotionBlur mMotionBlur;
 private GameObject mShowCaseObject;
 private Vector3 mVelocity;

 public GameObject ShowCaseObject
 {
  get
  {
   return mShowCaseObject;
  }
  set
  {
   mShowCaseObject = value;
  }
 }
 public Vector3 Velocity
 {
  get
  {
   return mVelocity;
  }
  set
  {
   mVelocity = value;
  }
 }
 public Camera MainCamera
 {
  get
  {
   return mCameraLast;
  }
 }
 public float OriginalFov
 {
  get
  {
   return originalCameraFov;
  }
 }
 public float LeastFov
 {
  get
  {
   return leastCameraFov;
  }
 }
 public float MostFov
 {
  get
  {
   return mostCameraFov;
  }
 }

 public float CurrentFov
 {
  get
  {
   return currentFov;
  }
  set
  {
   // Clamped to the range given to InitFovSetting; with Awake's values (1 to 50), setting 60
   // stores 50.
   currentFov = Mathf.Clamp(value, leastCameraFov, mostCameraFov);
   UpdateCameraFov();
  }
 }

 public float FovDivisor
 {
  get
  {
   return mFovDivisor;
  }
  set
  {
   mFovDivisor = value;
   UpdateCameraFov();
  }
 }
 public Vector3 ShooterPosition
 {
  get
  {
   // During the bullet sequence the camera leaves the shooter, so the position recorded in Init is
   // returned.
   if (currentCameraState == State.LastShow)
   {
    return mLastShowStartPos;
   }
   return transform.position;
  }
 }
 private void UpdateCameraFov()
 {
  if (mCameraLast != null)
  {
   // Example: currentFov 50 with divisor 2 gives each camera a field of view of 25.
   mCameraLast.fieldOfView = currentFov / mFovDivisor;
  }
  if (mCameraLastProper != null)
  {
   mCameraLastProper.fieldOfView = currentFov / mFovDivisor;
  }
 }
 public float CalcFovFromPower(float power)
 {
  // Power at or below 1 gives the original FOV. Example: 50 at power 4 gives 12.5, before the
  // CurrentFov clamp.
  return originalCameraFov / Mathf.Max(1f, power);
 }
 public void SetFovFromPower(float power)
 {
  CurrentFov = this.CalcFovFromPower(power);
 }
 public void SetDefaultFov()
 {
  CurrentFov = originalCameraFov;
 }
 public void SetCameraNearClipPlane(float nearClip)
 {
  mCameraLast.nearClipPlane = nearClip;
 }
 /// <summary>
 /// Must run before any FOV change, because it caches the main camera. It also spawns a second
 /// camera as a child at zero local offset, so both render from the same pose.
 /// </summary>
 public void InitFovSetting(float orignalFOV , float leastFOV , float mostFOV)
 {
  mCameraLast = GetComponent<Camera>();
  originalCameraFov = orignalFOV;
  leastCameraFov = leastFOV;
  mostCameraFov = mostFOV;
  CurrentFov = orignalFOV;
  SetCameraNearClipPlane(0.3F);
  mWeaponData = DataManager.GetWeaponTableData(PlayerDataManager.GetCurrentUseWeapon()).CurrentData;
  GameObject spectatorCamera = Instantiate(Resources.Load("WeaponBullets/Camera")) as GameObject;//拷贝镜头
  mCameraLastProper = spectatorCamera.GetComponent<Camera>();//后镜头
  spectatorCamera.transform.parent = transform;
  spectatorCamera.transform.localPosition = Vector3.zero;
  spectatorCamera.transform.localEulerAngles = Vector3.zero;
  mCameraLast.cullingMask &= ~8192;
  // CurrentFov was applied before this second camera existed, so its field of view is copied here.
  mCameraLastProper.fieldOfView = mCameraLast.fieldOfView;
 }
 public Vector2 ScreenCenter
 {
  get
  {
   // Integer division happens before conversion: a 1081-pixel height gives 540.
   return new Vector2(Screen.width / 2 , Screen.height / 2);
  }
 }
 public bool IsPlaying
 {
  get
  {
   return currentCameraState == State.Play;
  }
 }
 public void InitShadke()
 {
  mShakeAmplitude = PlayerDataManager.ShakeAmplitudeX;
  mShakeAmplitude_Vertical = PlayerDataManager.ShakeAmplitudeY;
  mShakeSpeed = PlayerDataManager.ShakeFrequencyX;
  mShakeSpeed_Vertical = PlayerDataManager.ShakeFrequencyY;
 }
 /// <summary>
 /// Caches the start pose and sets the FOV range and shake settings. Motion blur is added only when
 /// the performance level is above 0, so mMotionBlur can stay null.
 /// </summary>
 protected override void Awake()
 {
  base.Awake();
  mLastPos = transform.position;
  mPreRot = transform.rotation;
  InitFovSetting(50F , 1.0F , 50F);
  InitShadke();
  mTouchVelo = Vector2.zero;
  BulletMotionCurve = SingletonDontDestoryUnity<GameManger>.Instance.BulletMotionCurve;
  CameraMotionCurve = SingletonDontDestoryUnity<GameManger>.Instance.CameraMotionCurve;
  if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() > 0)
  {
   mMotionBlur = this.gameObject.AddComponent<MotionBlur>();
   this.mMotionBlur.blurAmount = 0F;
   mMotionBlur.enabled = false;
  }
  // Without a reversed level the car's first child turns 180 degrees in yaw; with one, the reserve
  // offset is used. An InfraredManager is added if the car has none.
  if (carTransform != null)
  {
   LevelData levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
   if (!levelData.isReserve)
   {
    Transform carChild = carTransform.GetChild(0);
    Vector3 localEulerAngles = carChild.localEulerAngles;
    localEulerAngles.y += 180F;
    carChild.localEulerAngles = localEulerAngles;
   }
   else
   {
    mCarOffset = mCarOffsetReserve;
   }
   InfraredManager infraredManager = carTransform.GetComponent<InfraredManager>();
   if (infraredManager == null)
   {
    infraredManager = carTransform.gameObject.AddComponent<InfraredManager>();
   }
   infraredManager.mCurrentShader = InfraredManager.ShaderType.Environment;
  }
 }

 /// <summary>
 /// Does nothing if no ShowCase exists. Otherwise it spawns the level's target animal at the look
 /// point and sets the camera two animal radii back along the flattened look direction, at ground
 /// height.
 /// </summary>
 public void StartShowCase()
 {
  if (!SingletonUnity<ShowCase>.IsCreated)
  {
   return;
  }
  SetCameraState(State.StartShow);
  Transform lookPoint = SingletonUnity<ShowCase>.Instance.tran;
  Vector3 cameraPoint = SingletonUnity<ShowCase>.Instance.anim.position;
  LevelData levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
  AnimalData animData = DataManager.GetAnimData(levelData.target);
  Animal animal = Singleton<AnimalFactroy>.Instance.CreateAnim(animData);
  animal.SetAnimalData(animData);
  animal.isShowCaseAnimal = true;
  animal.Position = lookPoint.position;
  animal.gameObject.transform.rotation = lookPoint.rotation;
  animal.InitGround();
  Vector3 lookDirection = lookPoint.position - cameraPoint;
  lookDirection.y = 0F;
  lookDirection.Normalize();
  Vector3 groundPoint = lookPoint.position;
  groundPoint.y = animal.Position.y;
  cameraPoint = groundPoint - lookDirection * animal.Radius * 2.0F;
  ShowCaseObject = animal.gameObject;
  // The camera aims 0.62 half-heights above the animal's origin.
  mShowLookPoint = ShowCaseObject.transform.position + animal.HalfHeight * Vector3.up * 0.62F;
  mShowOffset = cameraPoint - mShowLookPoint;
  // Yaw of the original camera direction; UpdatePosRot sweeps around this angle.
  mShowBaseYaw = MathUtil.WrapDegrees(Quaternion.LookRotation(mShowOffset).eulerAngles.y);
  // The offset is rebuilt along forward with the same length and lifted 1.8 half-heights, because
  // UpdatePosRot reapplies the yaw each frame.
  mShowOffset = Vector3.forward * mShowOffset.magnitude + animal.HalfHeight * Vector3.up * 1.8F;
  // Starting at half the duration puts the sweep in the middle of its time range, not at one edge.
  mShowTime = mShowDuration * 0.5F;
  mShowDirection = 1F;
  UpdatePosRot();
 }
 /// <summary>
 /// Swings the camera across rotationAngel degrees either side of the base yaw as mShowTime goes
 /// from 0 to mShowDuration, always facing the look point. Example: rotationAngel 10 and duration
 /// 12 give a 20-degree swing over 12 seconds each way.
 /// </summary>
 private void UpdatePosRot()
 {
  Vector3 position = mShowLookPoint;
  float yaw = mShowBaseYaw;
  yaw += MathUtil.SmoothLerp(-rotationAngel , rotationAngel , mShowTime / mShowDuration);
  Quaternion yawRotation = Quaternion.Euler(0f , yaw , 0f);
  Vector3 a = yawRotation * mShowOffset;
  Vector3 cameraPosition = position + a;
  Quaternion rotation = Quaternion.LookRotation(position - cameraPosition);
  transform.position = cameraPosition;
  transform.rotation = rotation;
 }
 /// <summary>
 /// Destroys every animal, the showcase one included, returns to Play and snaps the camera to the
 /// level's start point on the path.
 /// </summary>
 public void EndShowCase()
 {
  LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
  Singleton<AnimalFactroy>.Instance.DestroyAllAnimal();
  SetCameraState(State.Play);
  this.SetPathPosition(levelManager.LevelData.startPostion);
 }
 public float Shake
 {
  get
  {
   return mShake;
  }
  set
  {
   mShake = Mathf.Clamp01(value);
  }
 }
 /// <summary>
 /// Both move checks are false when no path is assigned.
 /// </summary>
 public bool CanMoveBackward
 {
  get
  {
   if (mCameraPath != null)
   {
    return currentPos > 0f;
   }
   return false;
  }
 }
 public bool CanMoveForward
 {
  get
  {
   if (mCameraPath != null)
   {
    return currentPos < 1f;
   }
   return false;
  }
 }
 /// <summary>
 /// Axes are swapped: vertical drag becomes pitch (Euler x) and horizontal drag becomes yaw (Euler
 /// y).
 /// </summary>
 public void OnTouchInput(Vector2 move)
 {
  mTouchVelo.x = mTouchVelo.x - move.y;
  mTouchVelo.y = mTouchVelo.y + move.x;
 }
 /// <summary>
 /// Applies one step at once; because CameraMove clears the direction, it must be called every
 /// frame to keep moving.
 /// </summary>
 public void Move(int dir)
 {
  mMoveDirection = dir;
  CameraMove();
 }
 /// <summary>
 /// Writes the path position directly, without clamping or updating the transform; the next Play
 /// frame evaluates it.
 /// </summary>
 public void MoveSpeed(float speed)
 {
  currentPos = speed;
 }
 /// <summary>
 /// mCycle eases toward the requested direction. It eases faster, at rate 25, when the direction
 /// reverses. Example: mPathMoveSpeed 2.5 on a path with Length of 50 gives 0.05 of the path per
 /// second. mMoveDirection is reset, so movement needs a call every frame.
 /// </summary>
 private void CameraMove()
 {
  // With no input, mCycle eases back toward 0 at rate 15, so motion coasts to a stop.
  if (mMoveDirection == 0)
  {
   mCycle = Mathf.Lerp(mCycle , 0f , Time.deltaTime * 15f);
  }
  else
  {
   float easeRate = 0f;
   if ((mCycle < 0f && mMoveDirection > 0) || (mCycle > 0f && mMoveDirection < 0f))
   {
    easeRate = 25f;
   }
   else
   {
    easeRate = 10f;
   }
   if (mMoveDirection > 0f)
   {
    mCycle = Mathf.Lerp(mCycle , 1f , Time.deltaTime * easeRate);
   }
   else
   {
    mCycle = Mathf.Lerp(mCycle , -1f , Time.deltaTime * easeRate);
   }
  }
  // Needs mCameraPath assigned. Dividing by the path length makes mPathMoveSpeed a fixed world
  // speed along any path.
  float pathStep = mPathMoveSpeed / this.mCameraPath.Length;
  currentPos += mCycle * pathStep * Time.deltaTime;
  currentPos = Mathf.Clamp(currentPos , 0f , 1f);
  mMoveDirection = 0;
 }
 private void Update()
 {
  // Measured before this frame's move, so Velocity reflects the previous frame's motion.
  Velocity = (transform.position - mPrevPosition) / Time.deltaTime;
  mPrevPosition = transform.position;
  switch (currentCameraState)
  {
   case State.StartShow:
    // mShowTime ping-pongs between 0 and mShowDuration, reversing the swing at each end.
    mShowTime += Time.deltaTime * mShowDirection;
    if (mShowTime >= mShowDuration)
    {
     mShowDirection = -1f;
     mShowTime = mShowDuration;
    }
    else if (mShowTime <= 0)
    {
     mShowDirection = 1f;
     mShowTime = 0f;
    }
    UpdatePosRot();
    break;
   case State.Play:
    // Order matters: the path pose is applied first, then touch is added to the view offset and
    // cleared, then limits are refreshed and clamped. Noise computed after the transform takes
    // effect in the next frame.
    UpdateTransform();
    UpdateRotation();
    mTouchVelo = Vector2.zero;
    UpdateLookConstraints();
    UpdateShake();
    break;
   case State.LastShow:
    LastCameraUpdate();
    break;
   case State.AttackRun:
    UpdateLookAttackAnimal();
    break;
  }
 }
 public void SetPathPosition(float pos)
 {
  currentPos = pos;
  UpdateTransform();
  UpdateLookConstraints();
  // Resetting the previous position keeps the next Velocity from showing the jump.
  mPrevPosition = this.transform.position;
 }
 public void SetPathPosition(float pos , CameraPath cameraPath)
 {
  mCameraPath = cameraPath;
  // The new path is set up before it is evaluated.
  mCameraPath.InitCurve(true);
  currentPos = pos;
  UpdateTransform();
  UpdateLookConstraints();
  mPrevPosition = this.transform.position;
 }
 private void FixedUpdate()
 {
  // Runs in every state, so recoil and jolt keep decaying during showcase and bullet sequences
  // too.
  UpdateJolt();
  UpdateUnderDamping();
 }
 private void UpdateTransform()
 {
  if (mCameraPath == null)
  {
   return;
  }
  this.mCameraPath.Evaluate(currentPos , ref mLastPos , ref mPreRot , ref path_constraints);
  Vector3 eulerAngles = mPreRot.eulerAngles;
  eulerAngles += mViewOffset + mNoise;
  eulerAngles += mShakeVelocity;
  // The car moves 95 percent of the jolt: a jolt offset of (0, -1, 0) lowers the camera by 1 and
  // the car by 0.95.
  Vector3 position = mLastPos + mJoltOffset * 0.95F;
  if (carTransform != null)
  {
   // The car's world rotation is reset to zero each frame, so it does not follow the path
   // rotation.
   carTransform.eulerAngles = Vector3.zero;
   carTransform.position = position + mCarOffset;
  }
  position = mLastPos + mJoltOffset;
  transform.position = position;
  transform.rotation = Quaternion.Euler(eulerAngles);
 }
 private void UpdateRotation()
 {
  float touchMagnitude = this.mTouchVelo.magnitude;
  // Maps touch magnitude from the 3 to 30 range onto the 0.1 to 1 scale range, so fast swipes turn
  // more per unit of movement.
  float value = MathUtil.ClampScale(touchMagnitude , mTouchMinMagnitude , mTouchMaxMagnitude , mTouchMinScale , mTouchMaxScale);
  // Zooming slows turning: FOV 25 of 50 gives a ratio of 0.5, halving the look speed, down to a
  // floor of 0.1.
  float fovRatio = Mathf.Clamp(CurrentFov / OriginalFov , 0.1f , 1f);
  mTouchVelocity = Mathf.SmoothStep(mTouchVelocity , value , Time.deltaTime * 1.5f);
  // Screen-scale correction is applied after the magnitude is measured, so it affects the turn
  // amount but not the speed scale.
  mTouchVelo.x *= MyGlobalDefine.GetScreenScaleRec().x;
  mTouchVelo.y *= MyGlobalDefine.GetScreenScaleRec().y;
  mViewOffset += new Vector3(mTouchVelo.x , mTouchVelo.y) * 0.8f * mTouchVelocity * fovRatio;
  ClampView();
 }
 private void UpdateLookConstraints()
 {
  // Lower limits are negated path constraints, so positive values in indices 0 and 2 allow looking
  // both ways.
  deltaX = -path_constraints[2];
  deltaY = -path_constraints[0];
  deltaZ = path_constraints[3];
  deltaW = path_constraints[1];
  ClampView();
 }
 /// <summary>
 /// Stores start and end rotations; UpdateLookAttackAnimal blends between them over time seconds
 /// while the state is AttackRun.
 /// </summary>
 public void LookAttackAnimal(Vector3 targetPos , float time)
 {
  mTargetRotation = Quaternion.LookRotation(targetPos - transform.position);
  mCurrentRotation = transform.rotation;
  mAttackTime = time;
  mTime = 0F;
 }

 public void LookAtAnimalPart(Vector3 targetPos , float time)
 {
  mLookCurrentRotation = transform.rotation;
  mAttackTime = time;
  mTime = 0F;
  mAttackPosition = targetPos;
 }

 /// <summary>
 /// The target rotation is recomputed on each call, so a moving target is followed; Update does not
 /// call this, so the caller must call it every frame.
 /// </summary>
 public void UpdateLookAtAnimalPart(Vector3 targetPos)
 {
  mTime += Time.deltaTime;
  Quaternion targetRotation = Quaternion.LookRotation(targetPos - transform.position);
  mTargetRotation = Quaternion.Slerp(mLookCurrentRotation , targetRotation , MathUtil.SmoothLerpTo(0 , 1 , mTime / mAttackTime));
  transform.rotation = mTargetRotation;
 }
 public void SetCameraState(State state)
 {
  // LastShow cannot be left through this method; only EndLastShow returns to Play.
  if (currentCameraState == State.LastShow)
  {
   return;
  }
  currentCameraState = state;
  switch (state)
  {
   case State.Attack:
    // Attack uses a nearer clip plane (0.1) than Play (0.3).
    SetCameraNearClipPlane(0.1F);
    break;
   case State.Play:
    SetCameraNearClipPlane(0.3F);
    mTouchVelo = Vector2.zero;
    break;
   default:
    break;
  }
 }
 public void UpdateLookAttackAnimal()
 {
  mTime += Time.deltaTime;
  transform.rotation = Quaternion.Slerp(mCurrentRotation , mTargetRotation , MathUtil.SmoothLerpTo(0 , 1 , mTime / mAttackTime));
 }
 private void ClampView()
 {
  // x is bounded by deltaX and deltaZ, y by deltaY and deltaW; before limits are loaded all four
  // are 0, so the offset is held at zero.
  mViewOffset.x = Mathf.Clamp(mViewOffset.x , deltaX , deltaZ);
  mViewOffset.y = Mathf.Clamp(mViewOffset.y , deltaY , deltaW);
 }
 private void UpdateShake()
 {
  // At zero shake, mNoise keeps its last value.
  if (mShake != 0)
  {
   float fovRatio = Mathf.Clamp(CurrentFov / OriginalFov , 0.5f , 1f);
   // Phases advance in degrees per second, slowed by up to half when zoomed in; speed 2 at full
   // FOV takes 180 seconds per cycle.
   mPhase += mShakeSpeed * Time.deltaTime * fovRatio;
   if (mPhase >= 360F)
   {
    mPhase -= 360f;
   }
   mPhase_Vertical += mShakeSpeed_Vertical * Time.deltaTime * fovRatio;
   if (mPhase_Vertical >= 360F)
   {
    mPhase_Vertical -= 360f;
   }
   float amplitude = mShake * mShakeAmplitude;
   float amplitudeVertical = mShake * mShakeAmplitude_Vertical;
   mNoise = new Vector3(Mathf.Cos(mPhase * Mathf.Deg2Rad) * amplitude , Mathf.Sin(mPhase_Vertical * Mathf.Deg2Rad) * amplitudeVertical , 0F);
  }
 }
 public void StartLastShow(Animal animal , List<Animal> animals , Animal.ShotInfo shotInfo)
 {
  // Sets the state directly; the bullet sequence is driven from Update through LastCameraUpdate.
  currentCameraState = State.LastShow;
  Init(animal , animals , shotInfo);
  SingletonUnity<ViewManager>.Instance.SetDefaultMode();
 }
 public bool IsDoingLastShow()
 {
  return currentCameraState == State.LastShow;
 }
 public void EndLastShow()
 {
  // Sets Play directly because SetCameraState refuses to leave LastShow; the jolt is cleared so
  // the camera returns to the path cleanly.
  currentCameraState = State.Play;
  mJoltVector = Vector3.zero;
  mJoltOffset = Vector3.zero;
 }
 private void UpdateUnderDamping()
 {
  // The impulse loses mShakeDistance times fixedDeltaTime of itself each step: at a 0.02 step it
  // shrinks by 4 percent. It snaps to zero below a magnitude of about 0.55.
  mShakeImpulse -= mShakeDistance * Time.fixedDeltaTime * mShakeImpulse;
  if (mShakeImpulse.sqrMagnitude < 0.3f)
  {
   mShakeImpulse = Vector3.zero;
  }
  // The spring pulls the rotational velocity back to zero, but only while the pull is above the
  // same 0.3 squared threshold.
  mAcceleration = -mSpringConstructor * mShakeVelocity;
  if (mAcceleration.sqrMagnitude > 0.3f)
  {
   mShakeVelocity += mAcceleration * Time.fixedDeltaTime;
  }
  mShakeVelocity += mShakeImpulse * Time.fixedDeltaTime;
 }
 private void UpdateJolt()
 {
  if (mJoltTime > 0f)
  {
   // mJoltTime falls from 1 to 0 in a third of a second of fixed time, and the offset shrinks with
   // it: a jolt of 0.3 starts at -0.3 on y.
   mJoltTime -= Time.fixedDeltaTime * 3f;
   if (mJoltTime < 0f)
   {
    mJoltTime = 0f;
   }
   mJoltOffset = mJoltVector * mJoltTime;
  }
 }
 private void OnEnable()
 {
  mJoltVector = Vector3.zero;
  mJoltOffset = Vector3.zero;
  mJoltTime = 0f;
 }
 public void ApplyJolt(float jolt)
 {
  mJoltVector = new Vector3(0 , - jolt , 0);
  mJoltTime = 1f;
  mJoltElapsed = 0f;
 }
 public void ApplyWeaponVelocity(float amount)
 {
  amount *= 60f;
  // The integer Random.Range excludes the upper limit, so the angle is a whole degree from -40 to
  // 39.
  float angle = - UnityEngine.Random.Range(mRotNegativeLimit , mRotPositiveLimit) * Mathf.Deg2Rad;
  Vector2 direction = new Vector2(-Mathf.Sin(angle) , Mathf.Cos(angle));
  // At angle 0 the impulse is (-60 times amount, 0, 0), a pure pitch kick toward negative Euler x;
  // other angles add yaw through the sine term.
  mShakeImpulse += new Vector3(-amount * Mathf.Abs(direction.y) , amount * direction.x , 0f);
 }
 public void LastCameraUpdate()
 {
  MyUpdate();
  UpdateMySpeed();
 }
 public void MyUpdate()
 {
  // Dividing by the time scale gives real time: 0.005 seconds at scale 0.05 is 0.1. Stage -1 has
  // no case, so nothing moves until NextFrame sets stage 0.
  mUnscaledDelta = Time.deltaTime / Time.timeScale;
  mLastShowTime += mUnscaledDelta;
  mElapsedTime += Time.deltaTime;
  switch (mLastShowStep)
  {
   // Stage 0 runs three sub-phases: before mBulletDelay the bullet creeps forward, then one launch
   // frame records the start, then the flight follows the curves until mBulletProgress reaches 1.
   case 0:
    if (mBulletProgress >= 1f)
    {
     EndBlur();
     NotifyAnimalEndLastShow();
     transform.parent = null;
     Destroy(mBullet);
     Destroy(mMuzzleFlash);
     for (int i = 0; i < mHitAnimals.Count; i++)
     {
      mHitAnimals[i].ProcessingHit(true);
     }
     SetFlee();
     mLastShowStep = 1;
     SingletonDontDestoryUnity<GameManger>.Instance.Player.LastShowFinish();
     mFinishStep = 0;
     mFinishDuration = 2.5f;
     mFinishTime = 0F;
     // The first call sets 0.1 at once; the second holds for 1 real second and then ramps to 1
     // over 1 second.
     SetGameSpeed(0.1f);
     SetGameSpeed(1f, 1f ,1f);
     mLastShowFov = mTargetFov;
     SingletonDontDestoryUnity<GameManger>.Instance.Player.SetWeaponVisual(false);
    }
    else if (mBulletPhase >= 0)
    {
     mBulletTime += Time.deltaTime;
     // Example: flight time 0.4 and launch at 0.08 elapsed give 0.32 scaled seconds of flight.
     float flightProgress = Mathf.Clamp01(mBulletTime / (mBulletFlightTime - mBulletStartTime));
     float curveProgress = BulletMotionCurve.Evaluate(flightProgress);
     // The camera chases the curve at rate 5, rising to 15 as the flight ends.
     mCameraProgress = Mathf.Lerp(mCameraProgress , curveProgress , Mathf.Max(5f , flightProgress * 15f) * mUnscaledDelta);
     mBulletProgress = BulletMotionCurve.Evaluate(flightProgress);
     Vector3 targetPosition = Vector3.Lerp(mCameraFrom , mCameraTo , mCameraProgress);
     // Rolls the viewing direction up to 90 degrees around the shot axis as the curve goes from 0
     // to 1.
     Quaternion rotation = Quaternion.AngleAxis(- curveProgress * 90f , mShotDirection);
     Quaternion viewRotation = Quaternion.LookRotation(rotation * mCameraToBullet);
     mCameraDistance = Vector3.Distance(this.transform.position , targetPosition);
     mCameraDistance = Mathf.Lerp(mCameraDistance , mBulletDistance , flightProgress * 15f * mUnscaledDelta);
     transform.position = targetPosition - viewRotation * (mCameraDistance * Vector3.forward);
     Vector3 position = mBullet.transform.position;
     Quaternion lookAtBullet = Quaternion.LookRotation(position - transform.position);
     transform.rotation = Quaternion.Slerp(this.transform.rotation , lookAtBullet , mUnscaledDelta * flightProgress * 3f);
     if (mBulletPhase == 0)
     {
      mBulletPhase = 1;
      // Runs only on the first flight frame: from the current scale it ramps to 0.1, with no hold,
      // over mBulletFlightTime times 20 seconds minus the real time already used.
      SetGameSpeed(0.1f , 0f , mBulletFlightTime * 20f - mLastShowTime);
     }
     // Blur rises to 0.8 over the first tenth of the flight and falls back over the last tenth; at
     // progress 0.05 it is 0.4.
     if (flightProgress <= 0.1f)
     {
      mMotionBlur.blurAmount = flightProgress * 0.8f * 10f;
     }
     else if (flightProgress >= 0.9f)
     {
      mMotionBlur.blurAmount = (1f - flightProgress) * 0.8f * 10f;
     }
     mBullet.transform.position = Vector3.Lerp(mBulletFrom , mBulletTo , mBulletProgress);
     // Spin speeds up with progress, reaching four times the base rate at the end.
     mBullet.transform.Rotate(Vector3.forward * mBulletSpin * mUnscaledDelta * (mBulletProgress + 1f) * (mBulletProgress + 1f));
    }
    else if (mElapsedTime >= mBulletDelay)
    {
     // Launch frame: the current bullet position becomes the start of both the bullet and camera
     // paths, and the camera-to-bullet distance is kept for the flight.
     mBulletStartTime = mElapsedTime;
     mBulletTime = 0F;
     mBulletRestTime = 0F;
     mBulletPhase = 0;
     mBulletFrom = mBullet.transform.position;
     mCameraFrom = mBullet.transform.position;
     mCameraToBullet = mBullet.transform.position - transform.position;
     mCameraDistance = mBulletDistance = Vector3.Magnitude(mCameraToBullet);
     Quaternion lookAtLaunch = Quaternion.LookRotation(mBullet.transform.position - transform.position);
     transform.rotation = Quaternion.Slerp(transform.rotation , lookAtLaunch , mUnscaledDelta * 0.3f);
     SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Bullet_Fly);
    }
    else
    {
     // Before launch the bullet speeds up by 28 units per second squared while the camera drifts
     // forward and along the shot.
     mBulletSpeed += Time.deltaTime * 28f;
     mBullet.transform.position += mShotDirection * mBulletSpeed * Time.deltaTime;
     transform.position += transform.forward * Time.deltaTime * 1f;
     transform.position += mShotDirection * Time.deltaTime * 0.5f;
     mBullet.transform.Rotate(Vector3.forward * mBulletSpin * mUnscaledDelta);
    }
    break;
   case 1:
    // Stage 1 lasts one frame: it snaps to the camera end point, raised one half-height, and faces
    // the body centre.
    mLookTarget = mTargetAnimal.BodyRender.bounds.center;
    mBodyCenter = mTargetAnimal.BodyRender.bounds.center;
    transform.position = mCameraTo + Vector3.up * mTargetAnimal.HalfHeight * 1f;
    transform.rotation = Quaternion.LookRotation(mLookTarget - mCameraTo);
    mLastShowCameraPos = mCameraTo;
    mLastShowFov = mTargetFov;
    mLastShowStep = 2;
    SetDefaultFov();
    break;
   case 2:
    mFinishTime += mUnscaledDelta;
    // The camera eases to 1.5 radii outward and 1.3 radii up from the look point, while the look
    // point follows the body.
    mLookTarget = MathUtil.SmoothStep(mLookTarget , mTargetAnimal.BodyRender.bounds.center , 8f * mUnscaledDelta);
    Vector3 outward = transform.position - mLookTarget;
    outward.y = 0F;
    outward.Normalize();
    float bodySize = mTargetAnimal.Radius;
    Vector3 offset = outward * bodySize * 1.5f;
    offset.y = bodySize * 1.3f;
    Vector3 cameraTarget = mLookTarget + offset;
    mLastShowCameraPos = MathUtil.SmoothStep(mLastShowCameraPos , cameraTarget , 4f * mUnscaledDelta);
    // After mFinishDuration real seconds the time scale is restored and the state returns to Play,
    // so stage 2 is not entered again.
    if (mFinishTime > mFinishDuration)
    {
     SetGameSpeed(1f);
     SingletonUnity<PlayerCamera>.Instance.EndLastShow();
     SingletonUnity<ViewManager>.Instance.DisableShadows();
    }
    transform.position = mLastShowCameraPos;
    transform.rotation = Quaternion.LookRotation(mLookTarget - transform.position);
    break;
  }
 }
 private void SetFlee()
 {
  // Sends Notify(0, null) to every registered Animal.
  List<Animal> animalList = ListedUnity<Animal>.List;
  for (int i = 0; i < animalList.Count; i++)
  {
   animalList[i].Notify(0 , null);
  }
 }
 /// <summary>
 /// Unparents every child, then reattaches the second camera at zero local pose so it keeps
 /// following this transform.
 /// </summary>
 private void DetachChildren(Transform parent)
 {
  while (parent.childCount != 0)
  {
   parent.GetChild(0).parent = null;
  }
  if (mCameraLastProper != null)
  {
   mCameraLastProper.transform.parent = parent;
   mCameraLastProper.transform.localPosition = Vector3.zero;
   mCameraLastProper.transform.localEulerAngles = Vector3.zero;
  }
 }
 private void UpdateCamera(Vector3 direction , Vector3 pos)
 {
  DetachChildren(transform);
  // Parenting to the bullet sets a fixed local pose relative to it; unparenting afterwards keeps
  // that world pose without following the bullet.
  transform.parent = mBullet.transform;
  transform.localPosition = new Vector3(- 0.179572344F , 0.184377774F , - 0.0447603464F);
  transform.localEulerAngles = new Vector3(35.9957352F , 49.8766937F , 0.148281842F);
  transform.parent = null;
  SetDefaultFov();
 }
 private void SetGameSpeed(float toSpeed)
 {
  Time.timeScale = toSpeed;
 }
 /// <summary>
 /// duration is a hold in real seconds before the ramp; time is the ramp length in real seconds,
 /// starting from the current scale.
 /// </summary>
 private void SetGameSpeed(float toSpeed , float duration , float time)
 {
  mGasSlowPhase = duration;
  mLastTimeSpeedTime = Time.realtimeSinceStartup;
  mToSpeed = toSpeed;
  mFromSpeed = Time.timeScale;
  mDurationTime = time;
  mTotalChangeTime = 0f;
 }
 private void UpdateMySpeed()
 {
  // realtimeSinceStartup is used so the ramp is not slowed by the time scale it changes.
  float deltaTime = Time.realtimeSinceStartup - mLastTimeSpeedTime;
  mLastTimeSpeedTime = Time.realtimeSinceStartup;
  if (mGasSlowPhase > 0f)
  {
   mGasSlowPhase -= deltaTime;
  }
  else if (mTotalChangeTime >= 0f)
  {
   mTotalChangeTime += deltaTime;
   if (mTotalChangeTime >= mDurationTime)
   {
    mTotalChangeTime = mDurationTime;
    Time.timeScale = mToSpeed;
    mTotalChangeTime = -1f;
    return;
   }
   // Example: from 0.1 to 1 over 1 second, halfway gives 0.55.
   Time.timeScale = Mathf.Lerp(mFromSpeed , mToSpeed , mTotalChangeTime / mDurationTime);
  }
 }
 private void InitBullet(Vector3 targetPosition)
 {
  mBulletState = 0;
  mBulletSpeed = 0f;
  mBulletPhase = -1;
  mElapsedTime = 0F;
  mWeapon = SingletonDontDestoryUnity<GameManger>.Instance.Player.Weapon;
  mMuzzleTransform = mWeapon.BulletTransform;
  mShotDirection = targetPosition - mMuzzleTransform.position;
  mShotDirection.Normalize();
  // The weapon is aimed first and the direction is then measured again, because turning the weapon
  // moves its muzzle.
  mWeapon.transform.rotation = Quaternion.LookRotation(mShotDirection);
  mShotDirection = targetPosition - mMuzzleTransform.position;
  float magnitude = mShotDirection.magnitude;
  // Flight time is the distance divided by 30, clamped to 0.2 to 0.5 seconds: 9 units gives 0.3.
  mBulletFlightTime = Mathf.Clamp(magnitude / 30f , 0.2f , 0.5f);
  mBulletSizeRatio = 0.12f / magnitude;
  mShotDirection.Normalize();
  Vector3 muzzlePosition = mMuzzleTransform.position - mShotDirection * 0.005f;
  float cameraOffset = mTargetAnimal.Radius * 1.5f;
  mBulletTo = targetPosition;
  mCameraFrom = muzzlePosition;
  // The camera path stops 1.5 animal radii short of the hit point, along the shot line.
  mCameraTo = targetPosition - mShotDirection * cameraOffset;
  mBulletSpin = 300f;
  // Pooled effects are chosen by weapon type; any type that is not Shotgun or Pistol uses the
  // default pair.
  switch (mWeapon.WeaponType)
  {
   case WeaponData.WeaponType.Shotgun:
    mMuzzleFlash = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Gunshoot_Shotgun");
    mBullet = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Bullet_ball");
    mBulletFrom = mMuzzleTransform.position;
    mBullet.GetComponent<ShotGunBullets>().InitBullets(mBulletFlightTime);
    mBulletSpin = 300f;
    break;
   default:
    mMuzzleFlash = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Gunshoot_Rifle");
    mBullet = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Bullet");
    mBulletFrom = mMuzzleTransform.position - mShotDirection * 0.03f;
    mBulletSpin = 500f;
    break;
   case WeaponData.WeaponType.Pistol:
    mMuzzleFlash = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Gunshoot_Pistol");
    mBullet = SingletonUnity<PoolManager>.Instance.ActiveGameObject("WeaponBullets/Bullet_pistol");
    mBulletFrom = mMuzzleTransform.position - mShotDirection * 0.03f;
    mBulletSpin = 500f;
    break;
  }
  mMuzzleFlash.transform.position = muzzlePosition;
  mBullet.transform.position = mBulletFrom;
  mMuzzleFlash.transform.rotation = Quaternion.LookRotation(mShotDirection);
  mBullet.transform.rotation = Quaternion.LookRotation(mShotDirection);
  UpdateCamera(mShotDirection , muzzlePosition);
  // Setup is repeated one frame later, after the weapon's new rotation has taken effect.
  StartCoroutine(NextFrame(targetPosition));
 }
 /// <summary>
 /// Recomputes the muzzle-based positions and direction, activates the bullet and flash, and
 /// restarts their particles. Setting stage 0 at the end is what lets MyUpdate start the flight.
 /// </summary>
 private IEnumerator NextFrame(Vector3 targetPosition)
 {
  yield return null;
  Vector3 muzzlePosition = this.mMuzzleTransform.position - this.mShotDirection * 0.005f;
  float cameraOffset = this.mTargetAnimal.Radius * 1.5f;
  mShotDirection = targetPosition - this.mMuzzleTransform.position;
  mShotDirection.Normalize();
  mCameraFrom = muzzlePosition;
  mCameraTo = targetPosition - mShotDirection * cameraOffset;
  switch (this.mWeapon.WeaponType)
  {
   case WeaponData.WeaponType.Shotgun:
    mBulletFrom = mMuzzleTransform.position;
    mBulletSpin = 0f;
    break;
   default:
    mBulletFrom = mMuzzleTransform.position - mShotDirection * 0.03f;
    mBulletSpin = 500f;
    break;
   case WeaponData.WeaponType.Pistol:
    mBulletFrom = mMuzzleTransform.position - mShotDirection * 0.03f;
    mBulletSpin = 500f;
    break;
  }
  mMuzzleFlash.SetActiveRecursively(true);
  mBullet.SetActiveRecursively(true);
  mMuzzleFlash.transform.position = muzzlePosition;
  mBullet.transform.position = this.mBulletFrom;
  mMuzzleFlash.transform.rotation = Quaternion.LookRotation(mShotDirection);
  mBullet.transform.rotation = Quaternion.LookRotation(mShotDirection);
  var particleSystem = mBullet.GetComponentsInChildren<ParticleSystem>();
  StartCoroutine(WaitForPlay(particleSystem));
  this.mMuzzleParticles = mMuzzleFlash.GetComponentsInChildren<ParticleSystem>();
  StartCoroutine(WaitForPlay(this.mMuzzleParticles));
  UpdateCamera(mShotDirection , muzzlePosition);
  SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Bullet_Time);
  mLastShowStep = 0;
 }
 /// <summary>
 /// Waits one more frame, then stops, clears and replays each system so effects reused from the
 /// pool start fresh.
 /// </summary>
 private IEnumerator WaitForPlay(ParticleSystem[] particleSystem)
 {
  yield return null;
  int i = 0;
  while (i < particleSystem.Length)
  {
   particleSystem[i].Stop();
   particleSystem[i].Clear();
   particleSystem[i].Play();
   i = i + 1;
  }
 }
 /// <summary>
 /// Falls back to an existing MotionBlur component when Awake did not add one.
 /// </summary>
 public void StartBlur()
 {
  if (mMotionBlur == null)
  {
   mMotionBlur = GetComponent<MotionBlur>();
  }
  mMotionBlur.blurAmount = 0F;
  mMotionBlur.enabled = true;
 }
 public void EndBlur()
 {
  mMotionBlur.enabled = false;
 }
 public void NotifyAnimalStartLastShow()
 {
  List<Animal> animalList = ListedUnity<Animal>.List;
  for (int i = 0; i < animalList.Count; i++)
  {
   animalList[i].StartLastShow();
  }
 }
 public void NotifyAnimalEndLastShow()
 {
  List<Animal> animalList = ListedUnity<Animal>.List;
  for (int i = 0; i < animalList.Count; i++)
  {
   animalList[i].EndLastShow();
  }
 }
 /// <summary>
 /// Records the shooter position before the camera moves, and sets stage -1 so MyUpdate idles until
 /// NextFrame. It clears any time ramp, drops time to 0.05, then aims the bullet at the hit point.
 /// </summary>
 public void Init(Animal animal , List<Animal> animals , Animal.ShotInfo shotInfo)
 {
  mLastShowStartPos = transform.position;
  mLastShowStep = - 1;
  mLastShowTime = 0F;
  mTotalChangeTime = - 1F;
  mTargetAnimal = animal;
  mHitAnimals = animals;
  mShotInfo = shotInfo;
  NotifyAnimalStartLastShow();
  SingletonDontDestoryUnity<GameManger>.Instance.Player.LastShowStart();
  SetGameSpeed(0.05f);
  mShotHitPoint = Animal.GetShowBloodHitPoint(shotInfo.hitResults);
  this.InitBullet(mShotHitPoint);
  mLastShowFov = this.OriginalFov;
  SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GameLastShowState);
  this.StartBlur();
 }
 /// <summary>
 /// Update has branches for StartShow, Play, LastShow and AttackRun; Attack only changes the near
 /// clip plane in SetCameraState.
 /// </summary>
 public enum State
 {
  StartShow = 0,
  Play = 1,
  Play_Debug = 2,
  LastShow = 3,
  AttackRun = 4,
  Attack = 5,
 }
}
