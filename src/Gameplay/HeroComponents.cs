/*
 * Gives a hero's controller, stats and skill managers to other code, and calls
 * HandleOnCharacterDie when the controller reports death. Boss-type characters get no health bar.
 * AddSkillItem turns a skill item's name and level into a live skill bound to this hero.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

namespace Gameplay {
	public class HeroComponents : CharacterComponents {
		[Space(20)]
		[SerializeField] HeroController heroController;
		[SerializeField] HeroStatsManager heroStatsManager;
		[SerializeField] HeroSkillManager heroSkillManager;

		public HeroController HeroController { get { return heroController; } }
		public HeroStatsManager HeroStatsManager { get { return heroStatsManager; } }
		public Transform HeroTransform {
			get { return trans; }
		}
		public HeroSkillManager HeroSkillManager { get { return heroSkillManager; } }

		void Start() {
			heroController.OnDieAction += HandleOnCharacterDie;
		}

		public override void GetHealthBar(bool isAlly) {
			// The three boss types return before the base class is called, so no health bar is
			// created for them.
			switch (statsManager.CharacterType) {
				case ECharacterType.DailyBoss:
				case ECharacterType.WorldBoss:
				case ECharacterType.EventBoss:
					return;
			}
			base.GetHealthBar(isAlly);
		}

		public void AddSkillItem(SSkillItem skillItem) {
			// A missing resource name loads null and is skipped.
			var skill = Resources.Load<ItemSkill>("SkillItem/" + skillItem.skillName);
			if (skill != null) {
				Instantiate(skill).InitSkill(this, skillItem.skillLevel);
			}
		}
	}
}
