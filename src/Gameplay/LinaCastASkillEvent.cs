/*
 * Declares an empty IGameEvent type that carries no data; the type alone identifies the event.
 */
using UnityEngine;
using BansheeGz.BGSpline.Curve;

namespace Gameplay
{
	public class LinaCastASkillEvent: GameEvent.Contracts.IGameEvent
	{
	}
}
