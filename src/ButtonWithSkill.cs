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

    /// <summary>
    /// Fires the skill toward the hero's facing; the skill refuses while on cooldown.
    /// </summary>
    public void Click()
    {
        if (skill)
        {
            Vector3 forward = GameManager.instance.hero.transform.forward;
            skill.Activate(new Vector2(forward.x, forward.z));
        }
    }

    public BaseSkill GetSkill()
    {
        return skill;
    }
}
