/*
 * Holds a ready flag and a per-level bonus damage rate that the basic attack uses. Active clears
 * the flag and schedules RefreshCooldown after the level's cooldown, which sets the flag again.
 * JarvanNormalAttack reads IsActive and calls Active when it uses the bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using DG.Tweening;
using DarkTonic.MasterAudio;

namespace Gameplay
{
	public class JarvanPassive : HeroSkill
	{
		[SerializeField]
		private SingleValueConfig cooldownData;

		[SerializeField]
		private SingleValueConfig bonusDamageData;

		private float bonusDamagePerPercent;

		[SerializeField]
		private bool isActive = true;

		public float BonusDamagePerPercent
		{
			get
			{
				return bonusDamagePerPercent;
			}
		}

		public bool IsActive
		{
			get
			{
				return isActive;
			}
		}

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			// The level's cooldown replaces the inherited value and sets the delay before the flag
			// is restored.
			cooldown = cooldownData.GetIndexValue(level);
			bonusDamagePerPercent = bonusDamageData.GetIndexValue(level);
		}

		public void Active()
		{
			isActive = false;

			Invoke("RefreshCooldown", cooldown);
		}

		public override void RefreshCooldown()
		{
			isActive = true;
		}
	}
}
