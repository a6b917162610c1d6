/// <summary>
/// How a skill is activated; BaseSkill keeps it as Inspector data and nothing reads it.
/// </summary>
public enum TypeActivateSkill
{
}
