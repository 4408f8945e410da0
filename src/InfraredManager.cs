/*
 * Swaps every renderer under this object between its normal materials and thermal copies when the
 * infrared view is toggled through Messager.onInfraredView. Start records each renderer in
 * mRenderMap, loads the thermal shader or shaders and texture for the chosen ShaderType, and
 * switches to infrared at once if ViewManager already reports that mode. SetInfrared builds the
 * thermal copies lazily, sets their shader, texture and _RangeMin/_RangeMax from the alive,
 * special or dead ranges, and restores the originals when leaving. AnimalKilled, SetAnimalDie and
 * ChageAnimDie move those ranges toward the dead values. If PerformanceManager reports a level
 * below NeedLevel, the component disables itself instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfraredManager : MonoBehaviour
{
	/// <summary>
	/// Per-renderer record: the materials read in Start, a parallel array of thermal copies of the
	/// same length that stays null until first needed, and the renderer's enabled state at Start.
	/// </summary>
	public class MaterialMap
	{
		public Material[] originalMaterials;

		public Material[] thermalMaterials;

		public bool wasEnabled;
	}

	public enum ViewMode
	{
		Default = 0,
		Infrared = 1
	}

	public enum ShaderType
	{
		AnimalShader = 0,
		Environment = 1
	}

	/// <summary>
	/// OnEnable, Start and SetInfrared each disable the component when the current performance
	/// level is below this.
	/// </summary>
	public PerformanceManager.PerformanceLevel NeedLevel = PerformanceManager.PerformanceLevel.Low;

	/// <summary>
	/// True records sharedMaterials and false records per-renderer instances; Start forces false
	/// for AnimalShader.
	/// </summary>
	public bool IsShare = true;

	/// <summary>
	/// Written to _RangeMin/_RangeMax: alive is 0 to 0.5, special (renderers named with "XNF_XNF")
	/// is 0.65 to 1, dead is 0.15 to 0.25, and environment is 0 to 0.5.
	/// </summary>
	private float aliveRangeMin;

	private float aliveRangeMax = 0.5f;

	private float diffClamp = 0.65f;

	private float specialRangeMax = 1f;

	private float specialRangeMin = 0.65f;

	private float deadRangeMax = 0.25f;

	private float deadRangeMin = 0.15f;

	private float environmentRangeMin;

	private float environmentRangeMax = 0.5f;

	public ShaderType mCurrentShader = ShaderType.Environment;

	public Dictionary<Renderer, MaterialMap> mRenderMap = new Dictionary<Renderer, MaterialMap>();

	private float reservedValue = 0.71f;

	/// <summary>
	/// Set by AnimalKilled and SetAnimalDie and cleared in OnEnable; when set, SetInfrared uses the
	/// dead ranges and leaves renderer visibility alone.
	/// </summary>
	private bool isDead;

	private ViewMode currentViewMode;

	private Shader thermalShader;

	private Shader thermalAlphaShader;

	private Texture thermalTexture;

	private void OnEnable()
	{
		// The handler is subscribed only when the performance level is high enough.
		if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < NeedLevel)
		{
			base.enabled = false;
		}
		else
		{
			Messager.onInfraredView += SetInfrared;
			isDead = false;
		}
	}

	/// <summary>
	/// Jumps straight to the full dead ranges (progress 1) while in infrared; in the default view
	/// only the flag changes, and SetInfrared applies the dead ranges later.
	/// </summary>
	public void AnimalKilled()
	{
		isDead = true;
		if (currentViewMode == ViewMode.Infrared)
		{
			AnimalDie(1f);
		}
	}

	private void OnDisable()
	{
		Messager.onInfraredView -= SetInfrared;
	}

	private void Start()
	{
		if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < NeedLevel)
		{
			base.enabled = false;
			return;
		}
		if (mCurrentShader == ShaderType.AnimalShader)
		{
			IsShare = false;
		}
		Renderer[] componentsInChildren = GetComponentsInChildren<Renderer>();
		if (componentsInChildren != null)
		{
			if (IsShare)
			{
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					// Only the first shared material is checked: if its shader name contains
					// "Particles", the renderer is left out of the map and never swapped.
					if (componentsInChildren[i].sharedMaterials != null)
					{
						Material material = componentsInChildren[i].sharedMaterials[0];
						if ((bool)material && material.shader.name.Contains("Particles"))
						{
							continue;
						}
					}
					MaterialMap materialMap = new MaterialMap();
					// These are shared assets, so OnDestroy destroys only the copies made from
					// them.
					materialMap.originalMaterials = componentsInChildren[i].sharedMaterials;
					materialMap.thermalMaterials = new Material[materialMap.originalMaterials.Length];
					materialMap.wasEnabled = componentsInChildren[i].enabled;
					mRenderMap.Add(componentsInChildren[i], materialMap);
				}
			}
			else
			{
				for (int j = 0; j < componentsInChildren.Length; j++)
				{
					MaterialMap materialMap2 = new MaterialMap();
					// The materials getter returns instances owned by this renderer, which
					// OnDestroy destroys along with the copies.
					materialMap2.originalMaterials = componentsInChildren[j].materials;
					materialMap2.thermalMaterials = new Material[materialMap2.originalMaterials.Length];
					materialMap2.wasEnabled = componentsInChildren[j].enabled;
					mRenderMap.Add(componentsInChildren[j], materialMap2);
				}
			}
		}
		if (mCurrentShader == ShaderType.AnimalShader)
		{
			thermalShader = Shader.Find("Custom/ThermalBody");
			thermalTexture = Resources.Load("Shader/Thermal_Animal") as Texture;
		}
		else
		{
			thermalShader = Shader.Find("Custom/ThermalDiffuse");
			thermalAlphaShader = Shader.Find("Custom/ThermalAlphaDiffuse");
			thermalTexture = Resources.Load("Shader/Thermal_Environment") as Texture;
		}
		// The event only reports later toggles, so an object started while infrared is already on
		// is switched here.
		if (SingletonUnity<ViewManager>.IsCreated && SingletonUnity<ViewManager>.Instance.ViewMode == ViewMode.Infrared)
		{
			SetInfrared(true);
		}
	}

	/// <summary>
	/// Unlike AnimalKilled, this fades to the dead ranges over time.
	/// </summary>
	public void SetAnimalDie()
	{
		isDead = true;
		if (currentViewMode == ViewMode.Infrared)
		{
			StartCoroutine(ChageAnimDie());
		}
	}

	/// <summary>
	/// Adds up Time.time deltas and calls AnimalDie about every 0.05 s with elapsed/duration; after
	/// about 1 s, progress 0.5 gives _RangeMax = Lerp(0.5, 0.25, 0.5) = 0.375. It stops after 2 s,
	/// clamped so the last call uses progress 1, or when the view leaves infrared, after one final
	/// call.
	/// </summary>
	private IEnumerator ChageAnimDie()
	{
		float elapsed = 0f;
		float duration = 2f;
		bool flag = true;
		float lastTime = Time.time;
		while (flag)
		{
			elapsed += Time.time - lastTime;
			lastTime = Time.time;
			if (elapsed > duration || currentViewMode != ViewMode.Infrared)
			{
				if (elapsed > duration)
				{
					elapsed = duration;
				}
				flag = false;
			}
			AnimalDie(elapsed / duration);
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Thermal copies are created with new Material, so they are destroyed here. The originals are
	/// destroyed too when they were read through materials (per-renderer instances).
	/// </summary>
	private void OnDestroy()
	{
		foreach (Renderer key in mRenderMap.Keys)
		{
			if ((bool)key)
			{
				MaterialMap materialMap = mRenderMap[key];
				for (int i = 0; i < materialMap.thermalMaterials.Length; i++)
				{
					if ((bool)materialMap.thermalMaterials[i])
					{
						Object.Destroy(materialMap.thermalMaterials[i]);
					}
					if (!IsShare && (bool)materialMap.originalMaterials[i])
					{
						Object.Destroy(materialMap.originalMaterials[i]);
					}
				}
			}
		}
		mRenderMap.Clear();
	}

	/// <summary>
	/// Creates any missing copies and writes the lerped ranges; for an "XNF_XNF" renderer, progress
	/// 1 gives _RangeMin = Lerp(0.65, 0.15, 1) = 0.15.
	/// </summary>
	public void AnimalDie(float progress)
	{
		foreach (Renderer key in mRenderMap.Keys)
		{
			if ((bool)key)
			{
				MaterialMap materialMap = mRenderMap[key];
				for (int i = 0; i < materialMap.thermalMaterials.Length; i++)
				{
					if (!materialMap.thermalMaterials[i])
					{
						materialMap.thermalMaterials[i] = new Material(materialMap.originalMaterials[i]);
					}
					if (!key.name.Contains("XNF_XNF"))
					{
						materialMap.thermalMaterials[i].SetFloat("_RangeMin", Mathf.Lerp(aliveRangeMin, deadRangeMin, progress));
						materialMap.thermalMaterials[i].SetFloat("_RangeMax", Mathf.Lerp(aliveRangeMax, deadRangeMax, progress));
					}
					else
					{
						materialMap.thermalMaterials[i].SetFloat("_RangeMin", Mathf.Lerp(specialRangeMin, deadRangeMin, progress));
						materialMap.thermalMaterials[i].SetFloat("_RangeMax", Mathf.Lerp(specialRangeMax, deadRangeMax, progress));
					}
				}
				if (currentViewMode == ViewMode.Infrared)
				{
					// The copies are assigned as shared materials, so the renderer uses these
					// exact objects.
					key.sharedMaterials = materialMap.thermalMaterials;
				}
			}
		}
	}

	public void SetInfrared(bool enable)
	{
		if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < NeedLevel)
		{
			base.enabled = false;
			return;
		}
		if (enable)
		{
			// A repeated enable returns early, so the copies are not reconfigured.
			if (currentViewMode == ViewMode.Infrared)
			{
				return;
			}
			currentViewMode = ViewMode.Infrared;
			Shader.SetGlobalFloat("_ThermalLuminance", 1f);
			using Dictionary<Renderer, MaterialMap>.KeyCollection.Enumerator enumerator = mRenderMap.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Renderer current = enumerator.Current;
				if (!current)
				{
					continue;
				}
				// A living animal's renderers are forced visible in infrared, even ones disabled
				// at Start.
				if (!isDead)
				{
					current.enabled = true;
				}
				MaterialMap materialMap = mRenderMap[current];
				for (int i = 0; i < materialMap.thermalMaterials.Length; i++)
				{
					// Copies are made once from the originals and reused on later toggles.
					if (!materialMap.thermalMaterials[i])
					{
						materialMap.thermalMaterials[i] = new Material(materialMap.originalMaterials[i]);
					}
					if (mCurrentShader == ShaderType.AnimalShader)
					{
						if (!current.name.Contains("XNF_XNF"))
						{
							materialMap.thermalMaterials[i].shader = thermalShader;
							materialMap.thermalMaterials[i].SetTexture("_DiffTex", thermalTexture);
							if (!isDead)
							{
								materialMap.thermalMaterials[i].SetFloat("_RangeMin", aliveRangeMin);
								materialMap.thermalMaterials[i].SetFloat("_RangeMax", aliveRangeMax);
								materialMap.thermalMaterials[i].SetFloat("_DiffClamp", diffClamp);
							}
							else
							{
								materialMap.thermalMaterials[i].SetFloat("_RangeMin", deadRangeMin);
								materialMap.thermalMaterials[i].SetFloat("_RangeMax", deadRangeMax);
							}
						}
						else
						{
							// The shader and texture are left as copied, and only the range floats
							// change.
							materialMap.thermalMaterials[i].SetFloat("_RangeMin", isDead ? deadRangeMin : specialRangeMin);
							materialMap.thermalMaterials[i].SetFloat("_RangeMax", isDead ? deadRangeMax : specialRangeMax);
						}
					}
					else
					{
						// Environment materials get the alpha thermal shader when the original
						// shader name contains "Transparent".
						if (materialMap.originalMaterials[i].shader.name.Contains("Transparent"))
						{
							materialMap.thermalMaterials[i].shader = thermalAlphaShader;
						}
						else
						{
							materialMap.thermalMaterials[i].shader = thermalShader;
						}
						materialMap.thermalMaterials[i].SetTexture("_DiffTex", thermalTexture);
						materialMap.thermalMaterials[i].SetFloat("_RangeMin", environmentRangeMin);
						materialMap.thermalMaterials[i].SetFloat("_RangeMax", environmentRangeMax);
					}
				}
				if (IsShare)
				{
					current.materials = materialMap.thermalMaterials;
				}
				else
				{
					current.materials = materialMap.thermalMaterials;
				}
			}
			return;
		}
		if (currentViewMode == ViewMode.Default)
		{
			return;
		}
		currentViewMode = ViewMode.Default;
		foreach (Renderer key in mRenderMap.Keys)
		{
			if ((bool)key)
			{
				MaterialMap materialMap2 = mRenderMap[key];
				if (IsShare)
				{
					key.sharedMaterials = materialMap2.originalMaterials;
				}
				else
				{
					key.materials = materialMap2.originalMaterials;
				}
				// Only AnimalShader restores the enabled state saved in Start; environment
				// renderers keep whatever state they have.
				if (mCurrentShader == ShaderType.AnimalShader)
				{
					key.enabled = materialMap2.wasEnabled;
				}
			}
		}
	}
}
