/*
 * Manages a four-part crosshair whose spread widens with recoil and eases back to a minimum each
 * frame. InitReticle sets the range and computes the angle that half the minimum spread spans on
 * screen. Update moves spread toward minSpread at the decay speed and places the four parts, and
 * TargetInSight narrows the minimum and turns the reticle red while on a target.
 */
using System;
using System.Linq;
using UnityEngine;

public class SightReticle : MonoBehaviour
{
    private float spread;
    private float minSpread;
    private float maxSpread;
    private float baseSpread;
    private float decaySpeed;
    private float angle;
    public GameObject[] ReticleFour;
    public UISprite[] ReticleSprite;
    private bool visible = true;

    public void ApplyRecoil(float recoil)
    {
        // Recoil is clamped to the current range, whose lower end TargetInSight can move.
        this.spread += recoil;
        this.spread = Mathf.Clamp(this.spread, this.minSpread, this.maxSpread);
    }

    public void CaluAngel()
    {
        PlayerCamera playerCamera = SingletonUnity<PlayerCamera>.Instance;
        // minSpread is taken as a fraction of screen height, e.g. 0.1 at 1080 px gives 108 px, and
        // a point 54 px right of centre is used.
        float spreadPixels = this.minSpread * Screen.height;
        float halfSpread = spreadPixels / 2f;
        Vector2 offset = new Vector2(halfSpread, 0f);
        Vector2 offsetPoint = playerCamera.ScreenCenter + offset;
        Vector3 direction = playerCamera.camera.ScreenPointToRay(offsetPoint).direction;
        Vector3 centerDirection = playerCamera.camera.ScreenPointToRay(playerCamera.ScreenCenter).direction;
        // Both ray directions are unit vectors, so the dot product is the cosine between them, and
        // Acos returns the angle in radians.
        this.angle = Mathf.Acos(Vector3.Dot(direction, centerDirection));
    }

    public void InitReticle(float spreadA, float spreadB)
    {
        // The arguments may come in either order, but spread always starts at spreadB; e.g. (0.1,
        // 0.3) starts at 0.3 and decays to 0.1.
        this.baseSpread = this.minSpread = Mathf.Min(spreadA, spreadB);
        this.maxSpread = Mathf.Max(spreadA, spreadB);
        this.spread = spreadB;
        this.CaluAngel();
    }

    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void UpdatePosition()
    {
        // Parts 0 to 3 sit at negative x, positive x, positive y and negative y, spread units from
        // the world origin.
        this.ReticleFour[0].transform.position = new Vector3(-this.spread, 0f, 0f);
        this.ReticleFour[1].transform.position = new Vector3(this.spread, 0f, 0f);
        this.ReticleFour[2].transform.position = new Vector3(0f, this.spread, 0f);
        this.ReticleFour[3].transform.position = new Vector3(0f, -this.spread, 0f);
    }

    private void Update()
    {
        if (this.spread > this.minSpread)
        {
            this.spread -= this.decaySpeed * Time.deltaTime;
            if (this.spread < this.minSpread)
            {
                this.spread = this.minSpread;
            }
        }
        else if (this.spread < this.minSpread)
        {
            // A spread below the minimum, as after TargetInSight raises it, grows toward it at the
            // same speed.
            this.spread += this.decaySpeed * Time.deltaTime;
            if (this.spread > this.minSpread)
            {
                this.spread = this.minSpread;
            }
        }
        this.UpdatePosition();
    }

    public Color Color
    {
        set
        {
            // Only the colour changes; each sprite takes sprite 0's current alpha.
            Color color = value;
            color.a = this.ReticleSprite[0].alpha;
            this.ReticleSprite[0].color = color;
            this.ReticleSprite[1].color = color;
            this.ReticleSprite[2].color = color;
            this.ReticleSprite[3].color = color;
        }
    }

    public float Alpha
    {
        set
        {
            this.ReticleSprite[0].alpha = value;
            this.ReticleSprite[1].alpha = value;
            this.ReticleSprite[2].alpha = value;
            this.ReticleSprite[3].alpha = value;
        }
    }

    public float Spread
    {
        get
        {
            return this.spread;
        }
    }

    public float MinSpread
    {
        get
        {
            return this.minSpread;
        }
    }

    public float Angle
    {
        get
        {
            return this.angle;
        }
    }

    public void SetDeccSpeed(float speed)
    {
        this.decaySpeed = speed;
    }

    public void SetVisual(bool show)
    {
        if (show != base.gameObject.active)
        {
            base.gameObject.SetActiveRecursively(show);
            this.visible = show;
        }
    }

    public void TargetInSight(bool inSight)
    {
        if (inSight)
        {
            this.minSpread = this.baseSpread;
            this.Color = Color.red;
        }
        else
        {
            // Off target the minimum rises to 1.2 times the base, so the reticle opens slightly
            // wider.
            this.minSpread = this.baseSpread * 1.2f;
            this.Color = Color.white;
        }
    }
}
