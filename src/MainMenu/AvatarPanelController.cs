/*
 * Builds a grid of avatar buttons from the shared avatar collection, lets the player pick one by
 * moving a highlight onto it, and sends the chosen index to the cloud profile. Awake creates one
 * button per collection entry. Each OnEnable registers the back-press handler, but only the first
 * one seeds the selection, from the user profile or 0 when there is none. The chosen index stays
 * in avatarID across enables, so reopening the panel shows the last pick rather than the saved
 * one.
 */
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.Popup;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace MainMenu
{
    public class AvatarPanelController : MonoBehaviour
    {
        private AvatarCollection avatarCollection;

        [SerializeField]
        private RectTransform collectionView;

        [SerializeField]
        private RectTransform highlight;
        [SerializeField]
        private AvatarElementButton avatarPrefab;
        [SerializeField]
        private List<RectTransform> listAvatar;
        /// <summary>
        /// -1 means nothing has been chosen yet, and OnEnable uses it to load the initial choice
        /// only once.
        /// </summary>
        private int avatarID = -1;
        /// <summary>
        /// Buttons per row, used only to size the scroll content.
        /// </summary>
        private int sizeOfRow = 6;
        // Use this for initialization
        void Awake()
        {
            avatarCollection = GameSingleton.Instance.AvatarCollection;
            GenerateAvatarCollection();
        }

        void OnEnable()
        {
            ApplicationHandler.AddBackPressListenner( ()=>{
                Close();
            },this.gameObject);
            if (avatarID < 0)
            {
                if (GameSingleton.Instance.CloudDataManager.UserProfile != null)
                {
                    avatarID = GameSingleton.Instance.CloudDataManager.UserProfile.avatarId;
                }
                else
                {
                    avatarID = 0;
                }
                SelectAvatar(avatarID);
            }
        }

        void GenerateAvatarCollection()
        {
            AvatarElementButton avatarButton;
            for (int i = 0; i < avatarCollection.GetCollectionSize(); i++) 
            {
                avatarButton = GameObject.Instantiate(avatarPrefab);
                avatarButton.SetAvatar(collectionView, avatarCollection.GetAvatar(i), SelectAvatar);
                // Buttons are appended in collection order, so listAvatar[i] is the button for
                // avatar i, which SelectAvatar(int) relies on.
                listAvatar.Add(avatarButton.RectTransform);
            }
            // Height is rows times 125, and the integer division plus one always adds a row: 12
            // avatars give 12/6+1 = 3 rows (375), and 13 also give 3.
            collectionView.sizeDelta = new Vector2(collectionView.sizeDelta.x, (listAvatar.Count / sizeOfRow + 1) * 125);
        }

        public void SelectAvatar(RectTransform rectTrans)
        {
            // The id is the button's sibling index, not a value from the avatar data, so it
            // matches the collection index only while the view's children keep their creation
            // order.
            avatarID = rectTrans.GetSiblingIndex();
            // Parenting the highlight to the button and zeroing its position centers it on the
            // chosen avatar.
            highlight.SetParent(rectTrans);
            highlight.anchoredPosition3D = Vector3.zero;
        }
        public void SelectAvatar(int index)
        {
            avatarID = index;
            highlight.SetParent(listAvatar[index]);
            highlight.anchoredPosition3D = Vector3.zero;
        }

        public void UpdateAvatar()
        {
            // The panel closes before the connection check, so with no connection the choice is
            // dropped without being saved.
            Close();
            if (!CommonStaticFields.IsInternetConnectionAvailable(true))
            {
                return;
            }
            GameSingleton.Instance.CloudDataManager.UpdateUserAvatarID(avatarID);
        }

        public void Close()
        {
            PanelHolderManager.Instance.ClosePanel(GamePanel.SelectAvatar);
        }
    }
}
