// Stand-in for Unity's Standard Assets MotionBlur image effect: holds its settings, draws nothing.
public partial class MotionBlur : UnityEngine.MonoBehaviour
{
    public float blurAmount = 0.8f;
}
