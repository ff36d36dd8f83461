/*
 * Opens the flash sale popups from a menu button. On enable, it publishes the running-event count
 * to the FlashSale notification. If SaleManager.OpenCount is still 0, it opens every running event
 * one frame later. A click reopens them, or shows a "No sale event" message when none are running.
 */
using System.Runtime.CompilerServices;
using Common.Utilities;
using Core;
using GameEvent.Events;
using GameEvent.Events.Notification;
using GameEvent.Events.Popup;
using GameNotification;
using Scene_Main_Menu.Special_Shop.Bundle;
using Scene_Main_Menu.Special_Shop.Notification;
using SimpleFirebaseUnity;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SaleSystem.Ui
{
    public class ButtonFlashSale : MonoBehaviour
    {
        private void Awake()
        {
            var button = GetComponent<Button>();

            button.onClick.AddListener(() =>
            {
                if(SaleManager.Instance.GetTotalEvent() > 0)
                {
                    SaleManager.Instance.CheckRemainEvent();
                }
                else
                {
                    MessageBroker.Default.Publish(new OpenMessagePopupEvent("No sale event"));
                }
            });
        }

        private void OnEnable()
        {
            if (SaleManager.Instance.GetTotalEvent() > 0)
            {
                MessageBroker.Default.Publish(
                    new OnSetNotificationValueEvent(NotiCategory.FlashSale, SaleManager.Instance.GetTotalEvent()));
                
                // OpenCount rises with each opened popup, so the automatic opening happens only
                // before any popup has been shown.
                if (SaleManager.Instance.OpenCount == 0)
                {
                    Observable.TimerFrame(1).Subscribe(l =>
                    {
                        SaleManager.Instance.CheckRemainEvent();
                    });
                }
            }
        }
    }
}
