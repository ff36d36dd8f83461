using UnityEngine;

namespace Gameplay
{
    /// <summary>What a skill's hitbox reports to: a receiver it touched, and the end of its hits.</summary>
    public interface ISkill
    {
        void AffectOnTarget(ISkillAffectReceiver affectReceiver);
        void OnFinishCausingDamage();
    }

    /// <summary>A projectile that hands its hits to a skill.</summary>
    public interface ISkillAffecter
    {
        void SetAffacterStuff(ISkill affecter);
    }

    /// <summary>What a skill can do to a unit it touches.</summary>
    public interface ISkillAffectReceiver
    {
        void GetDamaged(SSkillDamages structDamages);
        void GetBuffs(SStatEffect buffs);
        void GetDebuffs(SStatEffect debuffs);
        void GetBadEffect(SBadEffect badEffect);
        void GetPulled(SPullEffect pullStruct);
        void GetPushed(SPushEffect pushStruct);
        void GetKnocked(SKnockEffect knockedStruct);
        void GetSkillRestartedCooldown();
        void StealLifeOnCausedDamage(float causedDamage);
        void ShowMeleeHitFx();
        ECharacterType CharacterType { get; }
        bool IsAlly { get; set; }
        float GetHealthRate();
        void GetDamageOnHealthRate(float damageOnHealthRate);
        Transform Trans { get; }
        void GetBaseStats(CharacterBaseStats baseStats);
        bool IsTargetable { get; }
    }

    public interface IHealth
    {
        void AddToDictionary();
        void TakeDamage(float damage, float critRate, EffectType effect);
    }

    /// <summary>The input a hero takes from the joystick, the side buttons and the skill buttons.</summary>
    public interface IInputController
    {
        void OnPointerDownSkill(int skillID);
        void OnJoystickMove(float directionX);
        void OnJoystickTouchUp();
        void OnJoystickTouchDown();
        void OnPointerDownRight();
        void OnPointerUpRight();
        void OnPointerDownLeft();
        void OnPointerUpLeft();
    }

    /// <summary>A unit on the battlefield: where it is and its health.</summary>
    public interface ICharacterObject
    {
        Transform GetTransform();
        Vector3 GetPosition();
        float GetXPosition();
        void CharacterDie(ICharacterObject ico);
        int CurrentHealth { get; }
        int MaxHealth { get; }
    }

    /// <summary>One state of a hero: what it does each frame and how it answers input, events and effects.</summary>
    public interface IHeroState : IInputController
    {
        void Update();
        void OnEnemyChanged();
        void OnAllyChanged();
        void GameplayEventCallback(EGameplayEvents receivedEvent);
        void OnFinishCastASkill(int keepAtkChance);
        void ToIdleState();
        void OnActivateManualMode();
        void OnActivateAutoMode();
        void GetSilent(bool effectActivation);
        void GetHardCC(EffectType effectType);
        void UnGetHardCC(EffectType effectType);
        void Die();
    }
}
