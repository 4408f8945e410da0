/*
 * Turns on the main camera's depth texture, then filters every rendered frame through mat.
 */
using UnityEngine;

	// 文件：DepthTE
	public class DepthTe : MonoBehaviour {
		public Material mat;
		
		void Start () {
			Camera.mainCamera.depthTextureMode = DepthTextureMode.Depth;
		}
		
		void OnRenderImage(RenderTexture src, RenderTexture dst) {
			Graphics.Blit(src, dst, mat);
		}
	}
