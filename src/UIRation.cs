/*
 * Spins the object about z at 40 degrees per second.
 */
using UnityEngine;


public class UIRation : MonoBehaviour {
    void Start() {

    }

    void Update() {
        this.transform.Rotate(-Vector3.forward * 40f * Time.deltaTime);
    }
}
