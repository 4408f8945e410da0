/*
 * Computes debugObject's model-view-projection matrix once at startup and hands it to its material
 * as _MATRIX_MVP.
 */
using System;
using UnityEngine;

	// 文件：MatrixT
	public class MatrixT : MonoBehaviour {

		//debug Object;
		public GameObject debugObject;

		void Start () {
			Matrix4x4 cameraProjectionMatrix = GL.GetGPUProjectionMatrix (Camera.main.projectionMatrix, false);
			Matrix4x4 viewMatrix = Camera.main.worldToCameraMatrix;
			Matrix4x4 localToWorldMatrix = debugObject.renderer.localToWorldMatrix;
			
			// Multiplication applies right to left: object to world, then world to camera, then
			// camera to clip space.
			Matrix4x4 finalMatrix = cameraProjectionMatrix * viewMatrix * localToWorldMatrix;
			
			debugObject.renderer.material.SetMatrix("_MATRIX_MVP",finalMatrix);
		}

		void Update () {
			
		}
	}
