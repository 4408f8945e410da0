/*
 * Weapon state that raises a night-vision sight: Enter plays the Telescope animation, sped up to
 * fit a given duration, and moves the weapon or its first child to a fixed pose under the camera.
 * Update attaches the night-vision object, shows the UI background past 60% of the animation, and
 * on finish switches to the IN state with infrared on. Exit puts the child back and hides the
 * night-vision object.
 */
using UnityEngine;

public class NightVisionUse : FSMState<Weapon>
{
    private int stateParam;
    private float backgroundShown;
    private GameObject nightVisionObject;
    private string unusedName;
    private float elapsed;
    private float zoomAmount;
    private GameObject unusedObject;
    private Transform childTransform;
    private Vector3 sightPosition = new Vector3(0.2042827f, -0.08607483f, 0.5544221f);
    private Vector3 sightEulerAngles = new Vector3(355.0652f, 359.8572f, 359.2187f);

    public NightVisionUse(Weapon weapon)
    {
        base.Owner = weapon;
    }

    private void AttachNightVision()
    {
        // Creates the sight object through the owner when none exists yet, then parents it to the
        // owner's night-vision point with zero local position and rotation.
        if (base.Owner.SightVisionObject == null)
        {
            base.Owner.InitSightUse();
        }
        this.nightVisionObject = base.Owner.SightVisionObject;
        if (this.nightVisionObject != null)
        {
            this.nightVisionObject.SetActiveRecursively(true);
            this.nightVisionObject.transform.parent = base.Owner.NightVisionTransform;
            this.nightVisionObject.transform.localPosition = Vector3.zero;
            this.nightVisionObject.transform.localEulerAngles = Vector3.zero;
        }
    }

    public override void Enter(int previousState)
    {
        this.backgroundShown = 0f;
        this.nightVisionObject = null;
        base.Owner.PlayAnim(Weapon.WeaponAnimType.Telescope, WrapMode.Once, 0f);
    }

    public override void Enter(int previousState, params object[] args)
    {
        this.backgroundShown = 0f;
        // Unboxing needs exact types: args[0] must be a boxed int and args[1] and args[2] boxed
        // floats, or the cast throws InvalidCastException.
        this.stateParam = (int) args[0];
        this.elapsed = 0f;
        float duration = (float) args[1];
        this.zoomAmount = (float) args[2];
        this.nightVisionObject = null;
        base.Owner.PlayAnim(Weapon.WeaponAnimType.Telescope, WrapMode.Once, 0f);
        float animLength = base.Owner.GetAnimLength();
        // Speed scales playback so the clip lasts duration seconds, e.g. a 1.2 s clip with
        // duration 0.6 plays at speed 2.
        float speed = animLength / duration;
        base.Owner.SetPlayAnimSpeed(speed);
        this.ChangPosition();
    }

    public void ChangPosition()
    {
        // With a child, only the child is reparented to the camera and posed; Exit reparents it
        // back to the weapon.
        if (base.Owner.isHasChild)
        {
            this.childTransform = base.Owner.transform.GetChild(0);
            this.childTransform.parent = SingletonUnity<PlayerCamera>.Instance.transform;
            this.childTransform.localPosition = this.sightPosition;
            this.childTransform.localEulerAngles = this.sightEulerAngles;
        }
        else
        {
            base.Owner.transform.localPosition = this.sightPosition;
            base.Owner.transform.localEulerAngles = this.sightEulerAngles;
        }
    }

    public override void Update()
    {
        if (base.Owner.IsAnimDone())
        {
            // Passes stateParam and zoomAmount on to the IN state; infrared is then turned on and
            // the background is hidden.
            base.SetState((int)WeaponState.IN, new object[] { this.stateParam, this.zoomAmount });
            base.Owner.Sight.SightInfraredEnable(true);
            SingletonUnity<GameInUIManager>.Instance.SetBkGameObject(false);
            if (this.nightVisionObject != null)
            {
                this.nightVisionObject.SetActiveRecursively(false);
            }
        }
        else if (this.nightVisionObject == null)
        {
            // Enter clears the object, so it is attached on the first frame the animation is not
            // yet done; while it stays null the background step below is not reached.
            this.AttachNightVision();
        }
        else if (((base.Owner.CurrentAnimState != null) && (base.Owner.CurrentAnimState.normalizedTime > 0.6f)) && (this.backgroundShown == 0f))
        {
            this.backgroundShown = 1f;
            SingletonUnity<GameInUIManager>.Instance.SetBkGameObject(true);
        }
    }

    public override void Exit(int nextState)
    {
        if (base.Owner.isHasChild)
        {
            this.childTransform.parent = base.Owner.transform;
            this.childTransform.transform.localPosition = base.Owner.childOriginalPosition;
            this.childTransform.transform.localEulerAngles = base.Owner.childOriginalEuler;
            base.Owner.SetWeaponOriginPositionIdle();
        }
        if (this.nightVisionObject != null)
        {
            this.nightVisionObject.SetActiveRecursively(false);
        }
    }
}
