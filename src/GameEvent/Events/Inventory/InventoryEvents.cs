/*
 * Inventory event classes, each sent by its type through the dispatcher and carrying the affected
 * item, items, state or resource amounts. Because listeners match exact types, the field-less
 * RefreshInventoryEvent and RefreshInventory are separate messages, and a listener for one never
 * receives the other.
 */
using System.Collections.Generic;
using GameEvent.Events;
using Hero.Data;
using Inventory.Models;
using Inventory.UIControler;

namespace GameEvent.Events.Inventory
{
    public class ItemValueChangeEvent
    {
        public BaseItem Item;

        public ItemValueChangeEvent(BaseItem item)
        {
            Item = item;
        }
    }

    public class ItemAddedEvent
    {
        public BaseItem Item;

        public ItemAddedEvent(BaseItem item)
        {
            Item = item;
        }
    }

    public class EquipItemEvent
    {
        public BaseItem Item;
        /// <summary>
        /// Unlike in ItemUnequipedEvent, the hero id is nullable here, so an equip event can carry
        /// no hero.
        /// </summary>
        public HeroId? HeroId;
        public int SlotId;

        public EquipItemEvent(BaseItem item, HeroId? heroId, int slotId)
        {
            Item = item;
            HeroId = heroId;
            SlotId = slotId;
        }
    }

    public class ItemUnequipedEvent
    {
        public BaseItem Item;
        public HeroId HeroId;
        public int SlotId;

        public ItemUnequipedEvent(BaseItem item, HeroId heroId, int slotId)
        {
            Item = item;
            HeroId = heroId;
            SlotId = slotId;
        }
    }

    public class ConsumeItemEvent
    {
        public BaseItem Item;

        public ConsumeItemEvent(BaseItem item)
        {
            Item = item;
        }
    }

    public class ItemCraftCompleteEvent
    {
        public BaseItem Item;

        public ItemCraftCompleteEvent(BaseItem item)
        {
            Item = item;
        }
    }

    /// <summary>
    /// Carries both amounts, for example 30 held against 50 required, so the listener can show the
    /// shortfall of 20.
    /// </summary>
    public class OutOfPlayerResourceValueEvent
    {
        public PlayerResourceType ResourceType;
        public int CurrentValue;
        public int RequiredValue;

        public OutOfPlayerResourceValueEvent(PlayerResourceType resourceType, int currentValue, int requiredValue)
        {
            ResourceType = resourceType;
            CurrentValue = currentValue;
            RequiredValue = requiredValue;
        }
    }

    public class RefreshInventoryEvent
    {
    }

    public class RefreshInventory
    {
    }

    public class RefreshHeroInventory
    {
    }

    public class RequestSellItemListEvent
    {
        /// <summary>
        /// The event keeps a reference to the caller's list, not a copy, so later changes to that
        /// list are visible through the event.
        /// </summary>
        public List<BaseItem> ItemList;

        public RequestSellItemListEvent(List<BaseItem> itemList)
        {
            ItemList = itemList;
        }
    }

    public class ChangeStorageStateEvent
    {
        public StorageState State;

        public ChangeStorageStateEvent(StorageState state)
        {
            State = state;
        }
    }
}
