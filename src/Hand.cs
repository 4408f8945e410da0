/*
 * Loads a hand model from Resources, gives it an InfraredManager set to the Environment shader,
 * and rebinds its skinned mesh to a weapon's bones. Awake calls Init with the default resource
 * path. AttachToWeapon then shows the hand and replaces each renderer bone with the weapon child
 * of the same name. The swap happens only when every bone finds a match, so a partial match leaves
 * the renderer's bones unchanged.
 */
using UnityEngine;
using System;

/// <summary>
/// 句集的手.
/// </summary>
public class Hand : MonoBehaviour 
{
	public GameObject mHand;
	private SkinnedMeshRenderer skinnedMeshRenderer;
    private string handName = "NeedRecord/Weapon/juji_hand";
    private bool bFirst =true;
    public void Init(string handName)
    {
        // A hand assigned before Awake is kept, and the resource is not loaded.
        if (mHand == null)
        {
            mHand = GameObject.Instantiate(Resources.Load(handName)) as GameObject;
        }
        InfraredManager infraredManager = mHand.GetComponent<InfraredManager>();
        if (infraredManager == null)
        {
            infraredManager = mHand.AddComponent<InfraredManager>();
        }
        infraredManager.mCurrentShader = InfraredManager.ShaderType.Environment;
        skinnedMeshRenderer = mHand.GetComponent<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer == null)
        {
            // Falls back to a child renderer when the hand root has none.
            skinnedMeshRenderer = mHand.GetComponentInChildren<SkinnedMeshRenderer>();
        }
    }
    void Awake()
    {  
       Init(handName);
    }

 
    public void SetVisual(bool flag)
    {
            skinnedMeshRenderer.enabled = flag;
    }
    public void AttachToWeapon(GameObject weapon)
	{
        if (weapon != null)
		{
            mHand.SetActiveRecursively(true);
            skinnedMeshRenderer.enabled = true;
			bFirst = true;
			RebuildWeaponBonesToRenderer(skinnedMeshRenderer, weapon);
		}
	}

	private bool RebuildWeaponBonesToRenderer(SkinnedMeshRenderer skinnedMeshRenderer, GameObject weaponModle)
	{
		System.Collections.Generic.List<Transform> weaponBones = new System.Collections.Generic.List<Transform>();
		Transform[] bones = skinnedMeshRenderer.bones;
		foreach (Transform pBone in bones)
		{
			string pName = pBone.name;
			// Each bone costs a full walk of the weapon hierarchy, and the first child with that
			// name wins.
			GameObject pSubGameObject = TransformUtil.FindChildGameObject(weaponModle, pName);
			if (pSubGameObject != null)
			{
				weaponBones.Add(pSubGameObject.transform);
			}
		}
        bool findAllFlag;
		if (findAllFlag=weaponBones.Count == bones.Length)
		{
			skinnedMeshRenderer.bones = weaponBones.ToArray();
		}
        return findAllFlag;
	}
}
