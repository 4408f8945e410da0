/*
 * Runs when the prefab wakes up and copies the render, collider, head and size values set on this
 * component into its Animal, adding an Animal if there is none. It also makes sure an
 * InfraredManager exists and sets it to shared mode with the animal shader.
 */
using UnityEngine;

public class AnimalLoad : MonoBehaviour
{
    


    public Renderer BodyRender;
    public Collider[] AntlerColliderArray;
    public Transform HeadTransform;
    public float mRadius;
    public float mHalfHeight;
    public float mWidthHeight;
    

    void Awake()
    {

        Animal animal = GetComponent<Animal>();
        if (animal == null)
        {
            animal = gameObject.AddComponent<Animal>();
        }
        animal.BodyRender = BodyRender;
        animal.antlerColliderArray = AntlerColliderArray;
        animal.HeadTransform = HeadTransform;
        animal.Radius = mRadius;
        animal.HalfHeight = mHalfHeight;
        // mWidthHeight is the value that Animal.HalfWidth receives.
        animal.HalfWidth = mWidthHeight;
        InfraredManager infraredManager = GetComponent<InfraredManager>();
        if (infraredManager == null)
        {
            infraredManager = gameObject.AddComponent<InfraredManager>();
        }
        infraredManager.IsShare = true;
        infraredManager.mCurrentShader = InfraredManager.ShaderType.AnimalShader;
    }
    void Start()
    {

    }
}
