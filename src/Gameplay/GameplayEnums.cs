namespace Gameplay
{
    /// <summary>The stats a skill or an effect can change.</summary>
    public enum ECharacterStat
    {
        PhysicDamages,
        MagicDamages,
        CritRate,
        CritDamage,
        Armor,
        MagicResist,
        MoveSpeed,
        AttackSpeed,
        EffectResist,
        Health
    }

    public enum ECharacterType
    {
        Hero,
        Creep,
        Nexus,
        DailyBoss,
        WorldBoss,
        EventBoss
    }

    /// <summary>The hard effects that take a hero's control away for their time.</summary>
    public enum EffectType
    {
        Stun,
        Freeze,
        Charm,
        Silence
    }

    /// <summary>What the animation speed follows.</summary>
    public enum AnimationType
    {
        None,
        Attack,
        Movement
    }

    public enum EGameplayEvents
    {
        Start,
        AllyWin,
        AllyLose
    }

    public enum MoveInputState
    {
        None,
        Left,
        Right
    }

    /// <summary>A hero's place in the summoning: ready, on the field, waiting its death cooldown, or held by the cap.</summary>
    public enum HeroStatus
    {
        Available,
        Fighting,
        Dead,
        Pending
    }
}
