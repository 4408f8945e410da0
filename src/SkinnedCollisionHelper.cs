/*
 * Finds ray hits and named body regions on a skinned mesh by skinning its vertices on the CPU.
 * Start caches the shared mesh's bind-pose vertices, weights, bind poses, bones, UVs and
 * per-submesh triangles. UpdateSkine turns these into world-space positions in the vertices
 * buffer, using the current bone transforms. RayCast and FindRegionPos read that buffer, and
 * RayCast skips the recompute when it already ran this frame. A region is found by sampling
 * mMapTexture at a UV and taking the region whose ColorMask is nearest in RGB.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinnedCollisionHelper : MonoBehaviour
{
    public Texture2D mMapTexture;
    /// <summary>
    /// One hit: the world point, the triangle's unnormalized edge cross product as its normal, the
    /// interpolated UV, and the distance from the ray origin.
    /// </summary>
    public struct HitInfo
    {
        public Vector3 point;
        public Vector3 normal;
        public Vector2 uv;
        public float distance;
    };

    [Serializable]
    public class Reigon
    {
        public string nameBody = "Empty";
        public Color ColorMask = Color.black;
        public Reigon(string name, Color color)
        {
            nameBody = name;
            ColorMask = color;
        }
    };

    private List<HitInfo> hitInfos = new List<HitInfo>();
    private Vector3[] vertices;
    private Vector2[] uvs;
    private int subMeshCount;
    private int[][] trangles;

    private Mesh colliderMesh;
    private MeshCollider meshCollider;
    private SkinnedMeshRenderer skinnedMeshRenderer; 
    private Vector3[] sourceMesh;
    private Matrix4x4[] boneBindPoseMatrix;
    private BoneWeight[] boneWeightOfMesh;
    private Transform[] skinnedBones;

    [SerializeField]
    private List<Reigon> ReigonList = new List<Reigon>();
    private int m_frameCountSkineUpdated = -1;
    // Use this for initialization
    void Awake()
    {
        InitRegionData();
    }
    void Start()
    {
        skinnedMeshRenderer = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        meshCollider = GetComponent(typeof(MeshCollider)) as MeshCollider;
        InitMeshInfo();
    }

    /// <summary>
    /// Defaults are added only when the serialized list is empty, so any list set on the component
    /// is kept. A name containing "XNF_XNF" selects the three-entry set.
    /// </summary>
    private void InitRegionData()
    {        
        if (ReigonList.Count!=0)
        {
            return;
        }
        ReigonList.Clear();
        if (gameObject.name.Contains("XNF_XNF"))
        {
            ReigonList.Add(new Reigon("Lung", new Color(0, 0, 1)));
            ReigonList.Add(new Reigon("Heart", new Color(1, 0, 0)));
            ReigonList.Add(new Reigon("Brain", new Color(0, 1, 0)));
        }
        else
        {
            ReigonList.Add(new Reigon("Leg", new Color(0, 1, 1)));
            ReigonList.Add(new Reigon("Head", new Color(0, 1, 0)));
            ReigonList.Add(new Reigon("Body", new Color(1, 0, 0)));
            ReigonList.Add(new Reigon("Antler", new Color(1, 0, 1)));
            ReigonList.Add(new Reigon("Neck", new Color(1, 1, 0)));
            ReigonList.Add(new Reigon("Tail", new Color(0, 0, 1)));
        }
    }

    /// <summary>
    /// The caches are taken once from the shared mesh, so later edits to it are not seen. Before
    /// Start the renderer field is null, so RayCast returns false.
    /// </summary>
    void InitMeshInfo()
    {
        // Get the mesh info of skin mesh renderer
        Mesh theSkinMesh = skinnedMeshRenderer.sharedMesh;
        sourceMesh = theSkinMesh.vertices;
        boneBindPoseMatrix = theSkinMesh.bindposes;
        boneWeightOfMesh = theSkinMesh.boneWeights;
        skinnedBones = skinnedMeshRenderer.bones;

        subMeshCount = theSkinMesh.subMeshCount;
        trangles = new int[subMeshCount][];
        // init triangles index data
        for (int i = 0; i < subMeshCount; ++i)
        {
            trangles[i] = theSkinMesh.GetTriangles(i);
        }

        uvs = theSkinMesh.uv;

        vertices = new Vector3[sourceMesh.Length];
    }

    /// <summary>
    /// Scores each region by squared RGB distance and ignores alpha. On a tie the earlier entry is
    /// kept, and -1 comes only from an empty list. Example: a sampled (0.9, 0.1, 0) against (1, 0,
    /// 0) scores 0.01 + 0.01 = 0.02.
    /// </summary>
    private int FindRegionByColorMask(Color color, List<Reigon> reigons)
    {
        int index = -1;
        float minDifference = float.MaxValue;
        Vector3 diff = Vector3.zero;
        for (int i = 0; i < reigons.Count; ++i)
        {
            diff.x = reigons[i].ColorMask.r - color.r;
            diff.y = reigons[i].ColorMask.g - color.g;
            diff.z = reigons[i].ColorMask.b - color.b;
            if (diff.sqrMagnitude < minDifference)
            {
                minDifference = diff.sqrMagnitude;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// GetPixelBilinear needs a texture readable from script and blends neighbouring texels, so
    /// colors on a mask border resolve to the nearest mask. "Body" is the result only for an empty
    /// region list.
    /// </summary>
    public string  FindRegionByTextureCoordinate(Vector2 uv)
    {
        Color c = mMapTexture.GetPixelBilinear(uv.x, uv.y);
        int matchReigonIndex = FindRegionByColorMask(c, ReigonList);
        if (matchReigonIndex != -1)
        {
            return ReigonList[matchReigonIndex].nameBody;
        }
        return "Body";
    }
    /// <summary>
    /// Always re-skins first. It then returns the world position of the lowest-index vertex whose
    /// UV maps to nameRegion, sampling the texture once per vertex scanned. It returns false with a
    /// zero vector when no vertex matches.
    /// </summary>
    public bool FindRegionPos(string nameRegion,out Vector3 vec)
    {
        UpdateSkine();
        vec = Vector3.zero;
        int i = 0;
        for (; i < vertices.Length; ++i)
        {
            string name = FindRegionByTextureCoordinate(uvs[i]);
            if (name == nameRegion)
            {
                break;
            }
        }
        if (i == vertices.Length)
        {
            return false;
        }
        vec = vertices[i];
        return true;
    }

    /// <summary>
    /// Hits are appended to the caller's list without clearing it, and true is returned whenever
    /// the list ends up non-empty.
    /// </summary>
    public bool RayCast(Ray ray, ref List<HitInfo> hitinfos)
    {
        if (skinnedMeshRenderer == null ) return false;
        // Call updata mesh manual,when the skin mesh is out of screen
        if (m_frameCountSkineUpdated != Time.frameCount)
        {
            UpdateSkine();
        }
        Vector3 rayOri = ray.origin;
        Vector3 rayDir = ray.direction;

        for (int i = 0; i < subMeshCount; ++i)
        {
            int triangleCount = trangles[i].Length;
            for (int j = 0; j < triangleCount; j += 3)
            {
                int index0 = trangles[i][j];
                int index1 = trangles[i][j + 1];
                int index2 = trangles[i][j + 2];
                Vector3 v0 = vertices[index0];
                Vector3 v1 = vertices[index1];
                Vector3 v2 = vertices[index2];
                Vector3 e1 = v1 - v0;
                Vector3 e2 = v2 - v0;
                Vector3 V3 = Vector3.Cross(e1, e2);
                if (V3.x == 0 && V3.y == 0 && V3.z == 0) continue;

                // Degenerate triangles were skipped just above. Here only faces whose normal
                // points against the ray go on, so faces seen from behind are culled.
                if ( Vector3.Dot(rayDir, V3)<0)
                {
                    // Möller–Trumbore test: beta and gamma are barycentric weights still scaled by
                    // det. A hit needs both to be non-negative with beta + gamma at most det, and
                    // requiring det above 0.00001 also keeps 1/det finite.
                    Vector3 P = Vector3.Cross(rayDir, e2);

                    float det = Vector3.Dot(e1, P);
                    Vector3 T;
                    // world default culle 
                    if (det > 0)
                    {
                        T = rayOri - v0;
                    }
                    else
                    {
                        T = ( v0 - rayOri);
                        det -= det;
                    }
                    if (det < 0.00001f) continue;

                    float beta = Vector3.Dot(T, P);


                    if (beta < 0) continue;
                    if (beta > det) continue;

                    Vector3 Q = Vector3.Cross(T, e1);

                    float gamma = Vector3.Dot(rayDir, Q);
                    if (gamma < 0) continue;
                    if (gamma + beta > det) continue;

                    // Once divided by det, alpha is the ray parameter. Ray normalizes its
                    // direction, so the stored distance equals its magnitude.
                    float alpha = Vector3.Dot(e2, Q);
                    float fInvDet = 1.0f / det;
                    alpha *= fInvDet;
                    beta *= fInvDet;
                    gamma *= fInvDet;

                    Vector3 rayPoUni = rayOri + alpha * rayDir;

                    HitInfo hitInfo = new HitInfo();
                    hitInfo.distance = Vector3.Distance(rayPoUni, rayOri);
                    hitInfo.normal = V3;
                    hitInfo.point = rayPoUni;
                    Vector2 uv1 = uvs[index0];
                    Vector2 uv2 = uvs[index1];
                    Vector2 uv3 = uvs[index2];
                    // The UV uses the same weights: beta 0.25 and gamma 0.5 move a quarter of the
                    // way toward uv2 and half of the way toward uv3, starting from uv1.
                    hitInfo.uv.x = uv1.x + (uv2.x - uv1.x) * beta + (uv3.x - uv1.x) * gamma;
                    hitInfo.uv.y = uv1.y + (uv2.y - uv1.y) * beta + (uv3.y - uv1.y) * gamma;
                    hitinfos.Add(hitInfo);
                }
            }
        }
        if (hitinfos.Count == 0) return false;
        return true;
    }
    /// <summary>
    /// Each position is rebuilt from zero and summed over up to four influences. Each influence
    /// maps the vertex through its bind pose into bone space, then through the bone's current
    /// localToWorldMatrix into world space, and scales it by the weight. Weights of magnitude
    /// 0.00001 or less are skipped. Weights 0.75 and 0.25 give 0.75 of the first bone's point plus
    /// 0.25 of the second's.
    /// </summary>
    private void UpdateSkine()
    {
        // forumal
        // Vertexworld = W1*BP1*Vertex*bonweight1 + W2*BP2*Vertex*bonweight2 ...

        // Caclulate the world vertices by skinned bones
        for (int n = 0; n < sourceMesh.Length; n++)
        {
            vertices[n] = new Vector3(0, 0, 0);
            BoneWeight boneWeight = boneWeightOfMesh[n];

            if (Mathf.Abs (boneWeight.weight0)>0.00001f)
            {
                Vector3 m0 = boneBindPoseMatrix[boneWeight.boneIndex0].MultiplyPoint3x4(sourceMesh[n]);
                Matrix4x4 W0 = skinnedBones[boneWeight.boneIndex0].localToWorldMatrix;
                vertices[n] += W0.MultiplyPoint3x4(m0) * boneWeight.weight0;
            }
            if (Mathf.Abs(boneWeight.weight1) > 0.00001f)
            {
                Vector3 m1 = boneBindPoseMatrix[boneWeight.boneIndex1].MultiplyPoint3x4(sourceMesh[n]);
                Matrix4x4 W1 = skinnedBones[boneWeight.boneIndex1].localToWorldMatrix;
                vertices[n] += W1.MultiplyPoint3x4(m1) * boneWeight.weight1;
            }
            if (Mathf.Abs(boneWeight.weight2) > 0.00001f)
            {
                Vector3 m2 = boneBindPoseMatrix[boneWeight.boneIndex2].MultiplyPoint3x4(sourceMesh[n]);
                Matrix4x4 W2 = skinnedBones[boneWeight.boneIndex2].localToWorldMatrix;
                vertices[n] += W2.MultiplyPoint3x4(m2) * boneWeight.weight2;
            }
            if (Mathf.Abs(boneWeight.weight3) > 0.00001f)
            {
                Vector3 m3 = boneBindPoseMatrix[boneWeight.boneIndex3].MultiplyPoint3x4(sourceMesh[n]);
                Matrix4x4 W3 = skinnedBones[boneWeight.boneIndex3].localToWorldMatrix;
                vertices[n] += W3.MultiplyPoint3x4(m3) * boneWeight.weight3;
            }
        }

        // The stamp lets later RayCast calls in the same frame reuse these positions.
        m_frameCountSkineUpdated = Time.frameCount;
    }
}
