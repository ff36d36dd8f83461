// Namespaces that the scripts import and that hold nothing of their own.
namespace Common.Handlers.PopUps.PopupDialyQuest
{
}

namespace Extensions
{
}

namespace Common
{
}

namespace BRITERENEventSystem.Base
{
}

namespace GameNotification
{
}

namespace GameSetting
{
}

namespace LTSEvent.Data
{
}

namespace Gameplay.GoldRush
{
}

namespace Scene_Main_Menu.Special_Shop.Bundle
{
}

namespace Scene_Main_Menu.Special_Shop.Combo
{
}

namespace Scene_Main_Menu.Special_Shop.Notification
{
}

namespace Common.Analytics
{
}

namespace Common.UI.BuffScrollView
{
}

namespace Log.Local
{
}

namespace UI.Main
{
}

namespace UIControlder.Inventory.DailyTask
{
}

namespace Assets.Scripts.GameEvent.Events.Common
{
}

namespace Assets.Scripts.GameEvent.Events.Quest.LuckyBoxEvents
{
}

namespace CraftSystem
{
}

namespace Popup.GameTutorial
{
}

namespace Popup.GameTutorial.Data
{
}

namespace Scene_Main_Menu._Summon
{
}

namespace Scene_Main_Menu.Tutorial
{
}

namespace SiegeSystem.Services
{
}

namespace UI.Newbie.Data
{
}

namespace UI.Summon
{
}

namespace Scene_Main_Menu.Timer_Event
{
}

namespace ItemSystem.ScriptableObjects
{
}

namespace UI.Main.Storage
{
}

namespace UI.Popup
{
}

namespace Controlers.PopupControler
{
}

namespace GameEvent.Events.LoadScene
{
}

namespace Spell
{
}

namespace SkillSystem.ScriptableObjects
{
}

namespace Assets.Scripts.Hero.Data
{
}

namespace MapSystem.Gameplay
{
}

namespace Assets.Scripts.Common
{
}

namespace Assets.Scripts.Gameplay.Factories
{
}

namespace Assets.Scripts.Gameplay.GlobalManager
{
}

namespace Assets.Scripts.Gameplay.Models
{
}

namespace Gameplay.PveMap.Managers
{
}

namespace GameEvent.Sound
{
}

namespace GameEvent.Events.PopUp
{
}

namespace GameEvent.UI.Events
{
}

namespace Common.Services
{
}

namespace ProjectConstant
{
}

namespace Assets.Scripts.GameEvent.UI.Events
{
}

namespace Assets.Scripts.GameEvent.Events.Map
{
}

namespace Common.ApplicationData.Audio
{
}

namespace Popups
{
}

namespace Core
{
}

namespace ModelView
{
}

namespace Scene_StoryMode
{
}

namespace CreepSystem.Data
{
}

namespace Common.Managers.Inventory
{
}

namespace TankHelper
{
}

namespace CommonComponents.UIControler_V2
{
}

namespace Assets.Tutorial.Manager
{
}

namespace MH_UTILS
{
}

namespace Enemy.UiComponent.QuestsPanel
{
}

namespace MapSystem.Logic
{
}

namespace Gameplay.Projectile
{
}

namespace TrashDash
{
}
