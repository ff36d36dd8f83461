using Common.Utilities;
using Database;
using GameEvent;
using Hero.Manager;
using Tower.UiControlder.ClearFloorUi;
using UniRx;
using UnityEngine;

namespace Tower.UiControlder
{
    /// <summary>
    /// The God Tower screen: a floor's button chooses the floor, and a sweep shows its result.
    /// </summary>
    public class TowerSceneControler : MonoBehaviour
    {
        [SerializeField] private ClearFloorUiHandler clearFloorUi;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void OnEnable()
        {
            MessageBroker.Default.Receive<CleardFloorEvent>().Subscribe(OnFloorCleared).AddTo(disposable);
            // An empty team takes the owned heroes, as the siege screen fills its own.
            var heroes = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            if (heroes.IsEmptyTeam(heroes.GetTeam(TeamId.Tower)))
            {
                heroes.GetAllHerOwn().ForEach(hero => heroes.SetHeroToBossTeam(TeamId.Tower, hero.HeroId));
            }
        }

        private void OnDisable()
        {
            disposable.Clear();
        }

        public void OnFloorClicked(int floorId)
        {
            MessageBroker.Default.Publish(new FloorClickEvent { FloorId = floorId });
        }

        private void OnFloorCleared(CleardFloorEvent @event)
        {
            clearFloorUi.FlId = @event.FloorId;
            clearFloorUi.ClearCount = @event.ClearCount;
            EventDispatcherPortal.ShowUIWithCoverEvent(clearFloorUi.transform.rectTransform(), true);
            clearFloorUi.Refresh();
        }
    }
}
