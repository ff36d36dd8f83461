using System;
using System.Collections;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Sends a gift code to the gift-code server and tells the listeners its answer.
    /// </summary>
    public class GiftCodeManager : MonoBehaviour
    {
        [SerializeField] private string serverUrl;

        public Action<ReceivedGiftCodeMessage> onGiftCodeSubmited;

        public void SubmitGiftCode(string code, string userId)
        {
            StartCoroutine(Submit(code, userId));
        }

        private IEnumerator Submit(string code, string userId)
        {
            var request = new WWW(serverUrl + "?code=" + Uri.EscapeDataString(code) + "&user=" + Uri.EscapeDataString(userId));
            yield return request;
            ReceivedGiftCodeMessage message;
            if (string.IsNullOrEmpty(request.error))
            {
                message = JsonUtility.FromJson<ReceivedGiftCodeMessage>(request.text);
            }
            else
            {
                message = new ReceivedGiftCodeMessage { message = request.error, status = 0 };
            }
            onGiftCodeSubmited?.Invoke(message);
        }
    }

    /// <summary>
    /// The server's answer: status 1 when the code is accepted, with its bonus as JSON.
    /// </summary>
    [Serializable]
    public class ReceivedGiftCodeMessage
    {
        public string message;
        public int status;
        public string bonus;
    }
}
