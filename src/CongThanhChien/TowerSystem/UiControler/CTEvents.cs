/*
 * Message classes for the siege screens. Some are published and received through
 * MessageBroker.Default: CTMapItemUi sends CTEventMapIconClicked, and CTTowerListUi listens for
 * CTEventTowerIconClicked and CTEventTowerLevelUp. Most carry the id of what was clicked. The shop
 * event also carries a callback, and CTEventId tells apart the two kinds of skill-popup message.
 */
using CongThanhChien.TowerSystem.Models;
using Hero.Data;
using UnityEngine.Events;

namespace CongThanhChien.TowerSystem.UiControler
{
    public enum CTEventId
    {
        CloseSkillPopup,
        SkillIconClicked
    }

    public class CTEvents
    {
        public CTEventId eventId;

        public CTEvents(CTEventId eventId)
        {
            this.eventId = eventId;
        }
    }

    /// <summary>
    /// A tower skill's icon is held: its detail shows.
    /// </summary>
    public class CTEventIconSkillClicked
    {
        public CTEventId eventId;
        public TowerSkillId SkillId;
        /// <summary>
        /// The constructor does not set this, so it stays 0 unless the sender assigns it.
        /// </summary>
        public int SkillLevel;

        public CTEventIconSkillClicked(CTEventId eventId, TowerSkillId skillId)
        {
            this.eventId = eventId;
            SkillId = skillId;
        }
    }

    public class CTEventIconHeroClicked
    {
        public HeroId heroId;

        public CTEventIconHeroClicked(HeroId heroId)
        {
            this.heroId = heroId;
        }
    }

    public class CTEventShopItemClicked
    {
        public CTShopItemData ItemData;
        /// <summary>
        /// The event only hands this action over. It is the receiver's job to call it once the buy
        /// is confirmed.
        /// </summary>
        public UnityAction actionOnConfirm;

        public CTEventShopItemClicked(CTShopItemData itemData, UnityAction actionOnConfirm)
        {
            ItemData = itemData;
            this.actionOnConfirm = actionOnConfirm;
        }
    }

    public class CTEventMapIconClicked
    {
        /// <summary>
        /// Zero-based. CTMapItemUi shows map 0 as "Map 1" and sends this only for an unlocked map.
        /// </summary>
        public int mapId;

        public CTEventMapIconClicked(int mapId)
        {
            this.mapId = mapId;
        }
    }

    public class CTEventTowerIconClicked
    {
        public TowerId towerId;

        public CTEventTowerIconClicked(TowerId towerId)
        {
            this.towerId = towerId;
        }
    }

    /// <summary>
    /// This and the following empty classes hold no data, so their type alone is the signal. For
    /// example, CTEventTowerLevelUp makes CTTowerListUi refresh its icons.
    /// </summary>
    public class CTEventShopRefresh
    {
    }

    public class CTEventSkillLevelUp
    {
    }

    public class CTEventTowerLevelUp
    {
    }

    public class CTEventTowerUnlock
    {
    }
}
