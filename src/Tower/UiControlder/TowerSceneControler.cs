using GameEvent;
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
