/*
 * Runs a passive that adds a per-level crit-rate bonus to the hero's base stats. InitStructDamages
 * is overridden to apply that bonus through ChangeOriginStats instead of building damage.
 */
using UnityEngine;
using BansheeGz.BGSpline.Curve;
using DG.Tweening;

namespace Gameplay
{
	public class JuggerBladeDance : HeroSkill
	{
		[SerializeField]
		[Space(20)]
		private SingleValueConfig critRateData;

		/// <summary>
		/// Overwritten from critRateData on every level update.
		/// </summary>
		[SerializeField]
		private float critRateBonus;

		public override void GetSkillStatsOnLevel(int level)
		{
			base.GetSkillStatsOnLevel(level);

			critRateBonus = critRateData.GetIndexValue(level);
		}

		protected override void InitStructDamages ()
		{
			statManager.ChangeOriginStats(ECharacterStat.CritRate, critRateBonus);
		}
	}
}
