/*
 * Gives the weapon shown by MenuUIManager a pulsing rim highlight. OnEnable calls InitOtherLight,
 * which collects the weapon's shared materials whose shader name contains "Diffuse" and switches
 * them to Custom/LightShader1. Update then writes _RimColor with an alpha taken from myCurve,
 * looping about every 2.5 seconds, and OnDisable's Reset switches them to Mobile/Diffuse. Lazy
 * properties create composite, blur, cutoff and additive materials, FourTapCone blurs with offsets
 * that grow with the iteration, and OnDestroy destroys the render texture and the composite, blur
 * and additive materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutLine : MonoBehaviour
{
	public Camera outterLineCamera;

	public Shader compositeShader;

	private Material compositeMaterial;

	public Shader blurShader;

	private Material blurMaterial;

	public Shader cutoffShader;

	private Material cutoffMaterial;

	public int Iterations = 3;

	public float Spread = 0.7f;

	public Color outterColor = new Color(0.133f, 1f, 0f, 1f);

	private List<Material> lightMaterials = new List<Material>();

	private Material outlineAddMaterial;

	/// <summary>
	/// Compiled by OutlineAddMaterial: it draws the texture tinted by _Color with alpha blending
	/// and depth testing always passing.
	/// </summary>
	private static string outlineAddShaderSource = "Shader \"Hidden/OutterLineAdd\" {\nProperties {\n\t_MainTex (\"\", 2D) = \"white\" {}\n\t_Color(\"MainColor\",Color)=(1,1,1,1)\n}\nCategory {\n\tZTest Always Cull Off ZWrite Off Fog { Mode Off }\n\tBlend SrcAlpha OneMinusSrcAlpha\n\tSubShader {\n\t\tPass {\n\t\t\tSetTexture [_MainTex] {constantColor [_Color] combine constant * texture}\n\t\t}\n\t}\n}\nFallback off\n}";

	/// <summary>
	/// Cached weapon id and state; the material list is rebuilt only when the id changes or, for
	/// the same id, its state from PlayerDataManager changes.
	/// </summary>
	private long currentWeaponState = -1L;

	private string currentWeaponId;

	private RenderTexture renderTexture;

	public AnimationCurve myCurve;

	private float curveTime;

	private Color rimColor = new Color(80f / 255f, 160f / 255f, 1f, 1f);

	/// <summary>
	/// Created on first access with HideAndDontSave, so they stay out of the hierarchy and must be
	/// destroyed by hand.
	/// </summary>
	protected Material CompositeMaterial
	{
		get
		{
			if (compositeMaterial == null)
			{
				compositeMaterial = new Material(compositeShader);
				compositeMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return compositeMaterial;
		}
	}

	protected Material BlurMaterial
	{
		get
		{
			if (blurMaterial == null)
			{
				blurMaterial = new Material(blurShader);
				blurMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return blurMaterial;
		}
	}

	protected Material CutoffMaterial
	{
		get
		{
			if (cutoffMaterial == null)
			{
				cutoffMaterial = new Material(cutoffShader);
				cutoffMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return cutoffMaterial;
		}
	}

	public Material OutlineAddMaterial
	{
		get
		{
			if (outlineAddMaterial == null)
			{
				outlineAddMaterial = new Material(outlineAddShaderSource);
				outlineAddMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
				outlineAddMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return outlineAddMaterial;
		}
	}

	public void InitOtherLight()
	{
		long weaponState = PlayerDataManager.GetWeaponState(SingletonUnity<MenuUIManager>.Instance.WeaponId);
		bool flag = SingletonUnity<MenuUIManager>.Instance.WeaponId == currentWeaponId && weaponState != currentWeaponState;
		if (SingletonUnity<MenuUIManager>.Instance.WeaponId != currentWeaponId || flag)
		{
			currentWeaponId = SingletonUnity<MenuUIManager>.Instance.WeaponId;
			currentWeaponState = PlayerDataManager.GetWeaponState(currentWeaponId);
			lightMaterials.Clear();
			// Passing true also includes inactive child renderers.
			Renderer[] componentsInChildren = SingletonUnity<MenuUIManager>.Instance.WeaponObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Changing sharedMaterial changes the material asset itself, so every object using
				// it changes shader too.
				Material material = componentsInChildren[i].sharedMaterial;
				if (material.shader.name.Contains("Diffuse"))
				{
					lightMaterials.Add(material);
				}
			}
		}
		// The shader is reapplied on every call, even when the list was kept.
		Shader shader = Shader.Find("Custom/LightShader1");
		for (int j = 0; j < lightMaterials.Count; j++)
		{
			lightMaterials[j].shader = shader;
		}
	}

	/// <summary>
	/// Sets Mobile/Diffuse no matter which Diffuse shader each material had before.
	/// </summary>
	public void Reset()
	{
		Shader shader = Shader.Find("Mobile/Diffuse");
		for (int i = 0; i < lightMaterials.Count; i++)
		{
			lightMaterials[i].shader = shader;
		}
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		InitOtherLight();
	}

	private void OnDestroy()
	{
		if ((bool)renderTexture)
		{
			Object.DestroyImmediate(renderTexture);
			renderTexture = null;
		}
		if ((bool)compositeMaterial)
		{
			Object.DestroyImmediate(compositeMaterial);
		}
		if ((bool)blurMaterial)
		{
			Object.DestroyImmediate(blurMaterial);
		}
		if ((bool)OutlineAddMaterial)
		{
			Object.DestroyImmediate(OutlineAddMaterial);
		}
	}

	private void OnDisable()
	{
		Reset();
	}

	public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
	{
		// With Spread 0.7 and iteration 2, offset = 0.5 + 1.4 = 1.9, so the four taps sit at
		// (±1.9, ±1.9).
		float offset = 0.5f + iteration * Spread;
		Graphics.BlitMultiTap(source, dest, BlurMaterial, new Vector2(offset, offset), new Vector2(0f - offset, offset), new Vector2(offset, 0f - offset), new Vector2(0f - offset, 0f - offset));
	}

	private void Update()
	{
		// At 0.4 per second, curveTime passes 1 after about 2.5 s and wraps to 0.
		curveTime += Time.deltaTime * 0.4f;
		myCurve.Evaluate(curveTime);
		if (curveTime > 1f)
		{
			curveTime = 0f;
		}
		// Only alpha is animated; the RGB stays at (80, 160, 255) / 255.
		rimColor.a = myCurve.Evaluate(curveTime);
		for (int i = 0; i < lightMaterials.Count; i++)
		{
			lightMaterials[i].SetColor("_RimColor", rimColor);
		}
	}
}
