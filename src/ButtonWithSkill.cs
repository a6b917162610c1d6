using UnityEngine;
using UnityEngine.UI;


public class ButtonWithSkill : MonoBehaviour
{
    private BaseSkill skill;

    private Image img;

    private void Awake()
    {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// The icon is replaced only when both a skill and its icon exist. A null skill is still
    /// stored.
    /// </summary>
    public void SetSkill(BaseSkill value)
    {
        skill = value;
        if (img && skill && skill.icon)
        {
            img.sprite = skill.icon;
        }
    }

    public BaseSkill GetSkill()
    {
        return skill;
    }
}
