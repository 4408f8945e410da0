/*
 * Finds the first object in a hierarchy whose name matches and returns it as a GameObject or a
 * Transform, or null when nothing matches. The root is searched too, and GetComponentsInChildren
 * skips inactive children by default.
 */
using UnityEngine;

public class TransformUtil
{
    public static GameObject FindChildGameObject(GameObject baseGameObject, string targetGameObjectName)
    {
        Transform[] pArray = baseGameObject.GetComponentsInChildren<Transform>();
        int i = 0;
        for (i = 0; i < pArray.Length; i++)
        {
            // String.CompareTo compares with the current culture, not ordinally.
            if (pArray[i].gameObject.name.CompareTo(targetGameObjectName) == 0)
            {
                break;
            }
        }

        // i reaching Length means the loop ended without a match.
        if (i >= pArray.Length)
        {
            return null;
        }

        return pArray[i].gameObject;
    }

    public static Transform FindChildTransform(GameObject baseGameObject, string targetGameObjectName) { return FindChildTransform(baseGameObject.transform, targetGameObjectName); }

    public static Transform FindChildTransform(Transform baseTransform, string targetGameObjectName)
    {
        Transform[] pArray = baseTransform.gameObject.GetComponentsInChildren<Transform>();
        int i = 0;
        for (i = 0; i < pArray.Length; i++)
        {
            if (pArray[i].gameObject.name.CompareTo(targetGameObjectName) == 0)
            {
                break;
            }
        }

        if (i >= pArray.Length)
        {
            return null;
        }

        return pArray[i];
    }
}
