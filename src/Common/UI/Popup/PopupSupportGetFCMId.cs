/*
 * Support popup for entering gift codes. SubmitGiftCode sends the typed text and the Firebase user
 * id to GiftCodeManager, and the manager's onGiftCodeSubmited callback shows the returned message
 * for two seconds. A status of 1 clears the field and parses the bonus JSON into an FCMData
 * dictionary, which goes to BaseNotificationManager whenever it carries the notification-type key.
 * The handler is attached in Awake and removed in OnDestroy, so it also runs while the popup is
 * inactive; enabling registers the back-button close and clears the field and message.
 */
using Newtonsoft.Json.Linq;
using Platforms.Publish.Notification;
using Services;
using UnityEngine;
using UnityEngine.UI;
using BaseNotificationManager = Platforms.Publish.Notification.BaseNotificationManager;

namespace Common.UI.Popup
{
    public class PopupSupportGetFCMId : MonoBehaviour
    {
        [SerializeField] private Text fieldUserID;
        [SerializeField] private InputField fcmIdField;
        [SerializeField] private Text noti;

        private void Awake()
        {
            GameSingleton.Instance.GiftCodeManager.onGiftCodeSubmited += OnReceivedGiftCodeMessage;
        }

        private void OnDestroy()
        {
            GameSingleton.Instance.GiftCodeManager.onGiftCodeSubmited -= OnReceivedGiftCodeMessage;
        }

        void OnReceivedGiftCodeMessage(ReceivedGiftCodeMessage message)
        {
            noti.text = message.message;

            if (message.status == 1)
            {
                fcmIdField.text = string.Empty;
                GetReward(message.bonus);
            }

            // Cancelling first restarts the timer, so a second message arriving inside the window
            // stays visible for a full two seconds instead of being wiped by the earlier timer.
            CancelInvoke("ResetNotiText");
            Invoke("ResetNotiText", 2);
        }

        private void OnEnable()
        {
            ApplicationHandler.AddBackPressListenner(Close, gameObject);
            fcmIdField.text = string.Empty;
            ResetNotiText();
        }

        private void OnDisable()
        {
            fieldUserID.gameObject.SetActive(false);
        }

        public void ShowUserID()
        {
            fieldUserID.gameObject.SetActive(true);
            fieldUserID.text = string.Format("User ID: <{0}>", GameSingleton.Instance.AuthenticationManager.FirebaseUserID);
        }

        public void SubmitGiftCode()
        {
            var serial = fcmIdField.text;

            // Empty input sends nothing and leaves the message text as it was.
            if (serial.Length > 0)
            {
                GameSingleton.Instance.GiftCodeManager.SubmitGiftCode(serial, GameSingleton.Instance.AuthenticationManager.FirebaseUserID);
                noti.text = "Please wait...";
            }
        }

        private void ResetNotiText()
        {
            noti.text = string.Empty;
        }

        public void Coppy()
        {
            UniClipboard.SetText(fcmIdField.text);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void GetReward(string rewards)
        {
            JObject jo = JObject.Parse(rewards);
            var tmp = new FCMData();
            tmp.Data = new System.Collections.Generic.Dictionary<string, string>();
            // Each top-level property is cast to string and stored in Data under its own name.
            foreach (var data in jo)
            {
                Debug.Log(data.Key + " " + data.Value);
                tmp.Data.Add(data.Key, (string)data.Value);
            }

            if (jo.TryGetValue(BaseNotificationManager.DataKeyDictionnary[FCMKey.NotificationType], out var v))
            {
                // The type value must match a NorificationId member name, or Enum.Parse throws.
                var type = (NorificationId)System.Enum.Parse(typeof(NorificationId), (string)v);

                GameSingleton.Instance.BaseNotificationManager.OnGetFCMMessage(new GameEvent.Events.Notification.OnGetFCMNotification(type, tmp));
            }
        }
    }
}
