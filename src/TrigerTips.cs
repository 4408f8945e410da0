/*
 * Makes the attached collider a trigger, adding a box collider when there is none. Entries then go
 * to SpecialLevelManager: objects tagged TrigerNew advance the wave, and any other object passes
 * its own name as a tip.
 */
using UnityEngine;

public class TrigerTips : MonoBehaviour
{
    void Start()
    {
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.isTrigger = true;
        }
        else
        {
            // Collider is abstract, so a box is added.
            collider = this.gameObject.AddComponent<BoxCollider>();
            collider.isTrigger = true;
        }
    }
    void OnTriggerEnter(Collider collider)
    {
        if (this.gameObject.tag == "TrigerNew")
        {
            SingletonUnity<SpecialLevelManager>.Instance.TrigerNew();
        }
        else
        {
            SingletonUnity<SpecialLevelManager>.Instance.TrigerTips(this.gameObject.name);
        }
    }
}
