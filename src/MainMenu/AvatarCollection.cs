/*
 * Holds the avatar sprites as an asset; an avatar is chosen by its index in the list, from 0 to
 * GetCollectionSize() minus 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MainMenu
{
    /// <summary>
    /// The avatars a player can pick.
    /// </summary>
    [CreateAssetMenu(fileName = "Avatar Collection", menuName = "Data/Avatar Collection")]
    public class AvatarCollection : ScriptableObject
    {
        [SerializeField] private List<Sprite> avatars;

        public int GetCollectionSize()
        {
            return avatars.Count;
        }

        public Sprite GetAvatar(int index)
        {
            return avatars[index];
        }
    }
}
