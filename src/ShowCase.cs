/*
 * Scene singleton that caches its transform and display child on Awake and switches off every
 * enabled renderer on active objects beneath it.
 */
using UnityEngine;

public class ShowCase : SingletonUnity<ShowCase>
{

    public Transform tran;
    public Transform anim;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        tran = transform;

        if (anim == null)
        {
            // Falls back to the first child, so at least one child must exist.
            anim = transform.GetChild(0);
        }

        Renderer[] rs = GetComponentsInChildren<Renderer>();
        if(rs != null)
        {
            for (int i = 0; i < rs.Length; i++)
            {
                if (rs[i].enabled) rs[i].enabled = false;
            }
        }
    }
}
