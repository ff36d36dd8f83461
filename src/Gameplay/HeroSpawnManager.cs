/*
 * Controls when each allied hero may be summoned, tracking a state per hero: Available, Fighting,
 * Dead or Pending. HeroSpawnManager owns one HeroUnitStatusManager per hero and a single invoke
 * lock. A summon locks every hero for invokeCooldown seconds, and reaching maxAliveHero parks
 * Available heroes as Pending. Each status counts down its own death timer in Update and then
 * calls back into OnSomeHeroReborn. Init must run first, because it hooks the army death event and
 * the gameplay event and tick streams.
 */
using System;
using System.Collections.Generic;
using Gameplay.Combat;
using Hero.Data;
using UnityEngine;

namespace Gameplay
{
	public class HeroSpawnManager : MonoBehaviour
	{
		ArmyManager armyManager;
		public List<ButtonInvokeHero> heroButtons;
		public Dictionary<HeroId, HeroUnitStatusManager> heroStatus = new Dictionary<HeroId, HeroUnitStatusManager>();
		public int maxAliveHero;
		public float invokeCooldown;
		public int deadCooldown;
		private bool isAllowInvoke = true;
		private string refreshInvoke = "RefreshInvoke";
		private bool isAutoSpawn;

		private int gameLast;
		private int timeStepToRaiseDeadCooldown = 10;
		private int deadCooldownIncreasement = 10;
		
		public void Init(ArmyManager armyManager, List<HeroUnitData> heroesData, bool isAutoSpawn = false,
			int maxAliveHero = 3, float invokeCooldown = 5, int startDeadCooldown = 15, int timeStepToRaiseDeadCooldown = 10,
			int deadCooldownIncreasement = 10)
		{
			this.armyManager = armyManager;
			this.invokeCooldown = invokeCooldown;
			this.deadCooldown = startDeadCooldown;
			this.maxAliveHero = maxAliveHero;
			armyManager.onHeroDead += OnSomeHeroDead;

			this.isAutoSpawn = isAutoSpawn;

			for (var index = 0; index < heroesData.Count; index++)
			{
				var meta = heroesData[index];
				// Buttons are bound by index only when there are at least as many buttons as
				// heroes. With 3 heroes and 2 buttons, no hero gets a button.
				heroStatus[meta.HeroID] = new HeroUnitStatusManager(this, meta.HeroID, heroButtons.Count >= heroesData.Count ? heroButtons[index] : null,
					startDeadCooldown);
			}

			this.timeStepToRaiseDeadCooldown = timeStepToRaiseDeadCooldown;
			this.deadCooldownIncreasement = deadCooldownIncreasement;
			
			GameplayManager.Instance.gameEvent += InstanceOnGameEvent;
			GameplayManager.Instance.tickTock += InstanceOnTickTock;
		}

		private void InstanceOnTickTock()
		{
			gameLast++;
			// Every timeStepToRaiseDeadCooldown ticks the respawn delay grows. With Init's
			// defaults of 15, 10 and 10 it becomes 25 at tick 10 and 35 at tick 20. A step of 0
			// makes the modulo throw DivideByZeroException.
			if (gameLast % timeStepToRaiseDeadCooldown == 0)
			{
				deadCooldown += deadCooldownIncreasement;
				UpdateDeadCooldown();
			}
		}

		private void UpdateDeadCooldown()
		{
			foreach (var pair in heroStatus)
			{
				// Heroes that are already dead keep their running countdown; the new value is
				// taken only at their next death.
				pair.Value.UpdateDeadCooldown(deadCooldown);
			}
		}

		private void InstanceOnGameEvent(EGameplayEvents gameEvent)
		{
			switch (gameEvent)
			{
				case EGameplayEvents.Start:
					if (isAutoSpawn)
					{
						SelectHeroToSpawn();
					}
					break;
				
				case EGameplayEvents.AllyWin:
				case EGameplayEvents.AllyLose:
					// Cancels any scheduled unlock and keeps the lock closed, so no hero can be
					// summoned after the match ends.
					CancelInvoke(refreshInvoke);
					isAllowInvoke = false;
					break;
				
				default:
					throw new ArgumentOutOfRangeException(nameof(gameEvent), gameEvent, null);
			}
		}

		private void Update()
		{
			foreach (var pair in heroStatus)
			{
				heroStatus[pair.Key].Update();
			}
		}

		/// <summary>
		/// An unknown hero id throws KeyNotFoundException from the dictionary; a hero that is not
		/// Available is ignored silently.
		/// </summary>
		public void InvokeHero(HeroId hero)
		{
			if(!isAllowInvoke)
			{
				Debug.Log("Invoke is not available");
				return;
			}
			HeroUnitStatusManager heroStatusManager = heroStatus[hero];
			if (heroStatusManager.status == HeroStatus.Available)
			{
				armyManager.SpawnHero(hero);
				isAllowInvoke = false;
				foreach (var pair in heroStatus)
				{
					if (pair.Value.heroId == hero)
					{
						pair.Value.OnInvoked();
					}
					pair.Value.OnInvokeCooldown(invokeCooldown);
				}

				// When the summon fills the cap, every still-Available hero is parked as Pending
				// until a death frees a slot.
				if (armyManager.ArmyHeroes.Count >= maxAliveHero)
				{
					foreach (var pair in heroStatus)
					{
						if (pair.Value.status == HeroStatus.Available)
						{
							pair.Value.OnPending();
						}
					}
				}

				// Unity calls RefreshInvoke by name after invokeCooldown seconds, so refreshInvoke
				// must stay equal to that method name.
				Invoke(refreshInvoke, invokeCooldown);
			}
		}

		private void RefreshInvoke()
		{
			isAllowInvoke = true;
			if (armyManager.ArmyHeroes.Count >= maxAliveHero)
			{
				foreach (var pair in heroStatus)
				{
					if (pair.Value.status == HeroStatus.Available)
					{
						pair.Value.OnPending();
					}
				}
			}

			if (isAutoSpawn)
			{
				SelectHeroToSpawn();
			}
		}

		/// <summary>
		/// Runs each time a status becomes Available. Below the cap it releases Pending heroes; at
		/// or above the cap it parks Available ones, including the one that just revived.
		/// </summary>
		public void OnSomeHeroReborn()
		{
			if (armyManager.ArmyHeroes.Count < maxAliveHero)
			{
				foreach (var pair in heroStatus)
				{
					if (pair.Value.status == HeroStatus.Pending)
					{
						pair.Value.OnAvailable();
					}
				}
			}
			else
			{
				foreach (var pair in heroStatus)
				{
					if (pair.Value.status == HeroStatus.Available)
					{
						pair.Value.OnPending();
					}
				}
			}

			if (isAutoSpawn)
			{
				SelectHeroToSpawn();
			}
		}
		
		public void OnSomeHeroDead(HeroId heroId)
		{
			heroStatus[heroId].OnDead();

			if (armyManager.ArmyHeroes.Count < maxAliveHero)
			{
				foreach (var pair in heroStatus)
				{
					if (pair.Value.status == HeroStatus.Pending)
					{
						pair.Value.OnAvailable();
					}
				}
			}

			if (isAutoSpawn)
			{
				SelectHeroToSpawn();
			}
		}

		/// <summary>
		/// Summons at most one hero per call: the first Available one in the dictionary's
		/// enumeration order. Does nothing while the invoke lock is closed.
		/// </summary>
		private void SelectHeroToSpawn()
		{
			if (!isAllowInvoke)
			{
				return;
			}
			foreach (var pair in heroStatus)
			{
				if (pair.Value.status == HeroStatus.Available)
				{
					InvokeHero(pair.Value.heroId);
					return;
				}
			}
		}
	}

	public class HeroUnitStatusManager
	{
		private HeroSpawnManager spawnManager;
		public HeroId heroId;
		public HeroStatus status;
		private ButtonInvokeHero displayer;

		private float elapse;
		private float deadCooldown;
		/// <summary>
		/// Respawn delay to use at the next death; deadCooldown is the snapshot that OnDead takes
		/// for the current death.
		/// </summary>
		public float updatedDeadCooldown;

		public HeroUnitStatusManager(HeroSpawnManager spawnManager, HeroId heroId, ButtonInvokeHero button, float deadCooldown)
		{
			this.spawnManager = spawnManager;
			this.heroId = heroId;
			status = HeroStatus.Available;
			updatedDeadCooldown = deadCooldown;

			if (button != null)
			{
				displayer = button;
				displayer.Init(spawnManager, heroId);
			}
		}

		public void UpdateDeadCooldown(int newDeadCooldown)
		{
			updatedDeadCooldown = newDeadCooldown;
		}
		
		public void Update()
		{
			switch (status)
			{
				case HeroStatus.Available:
					break;
				case HeroStatus.Dead:
					elapse += Time.deltaTime;
					// elapse sums frame time since death. With deadCooldown 25, the hero becomes
					// Available on the first frame after 25 seconds have passed.
					if (elapse > deadCooldown)
					{
						OnAvailable();
					}
					break;
				case HeroStatus.Fighting:
					break;
				case HeroStatus.Pending:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void OnAvailable()
		{
			status = HeroStatus.Available;
			if (displayer != null)
			{
				displayer.OnAvailable();
			}
			spawnManager.OnSomeHeroReborn();
		}

		public void OnInvoked()
		{
			status = HeroStatus.Fighting;
			if (displayer != null)
			{
				displayer.OnInvoked();
			}
		}

		public void OnDead()
		{
			deadCooldown = updatedDeadCooldown;
			status = HeroStatus.Dead;
			elapse = 0;
			if (displayer != null)
			{
				displayer.SetCooldownDead(deadCooldown);
			}
		}

		public void OnPending()
		{
			status = HeroStatus.Pending;
			if (displayer != null)
			{
				displayer.OnPending();
			}
		}

		public void OnInvokeCooldown(float invokeCooldown)
		{
			if (displayer != null)
			{
				displayer.SetCooldownInvoke(invokeCooldown);
			}
		}
	}
}
