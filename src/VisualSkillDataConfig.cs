using System;

/// <summary>
/// One attribute of a skill as the skill screens show it: its name and value.
/// </summary>
[Serializable]
public class VisualSkillDataConfig
{
    public string key;
    public string value;
}
