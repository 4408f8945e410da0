using UnityEngine;

/// <summary>
/// Toast naming an achievement just done; it hides itself after the given time, and the top menu
/// shows it again for the next one.
/// </summary>
public class ToastAchievementDialog : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel DescLabel;

    public void Init(AchievementData achievement, float duration)
    {
        TitleLabel.text = achievement.title;
        DescLabel.text = achievement.desc;
        CancelInvoke("Hide");
        Invoke("Hide", duration);
    }

    void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
