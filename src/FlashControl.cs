/*
 * Scrolls the shared material's _DecalTex horizontally, moving its offset from 0 down to -1 each
 * second and then wrapping back to 0.
 */
using UnityEngine;

public class FlashControl : MonoBehaviour
{
    private Material m_Material;
    private float m_Time;

    // Use this for initialization
    private void Start()
    {
        this.m_Material = renderer.sharedMaterial;
    }

    private void Update()
    {
        m_Time -= Time.deltaTime;

        if (m_Time < (-1))
        {
            m_Time = 0;
        }

        m_Material.SetTextureOffset("_DecalTex", new Vector2(m_Time, 0));
    }
}
