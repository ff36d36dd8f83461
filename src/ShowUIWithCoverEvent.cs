/*
 * Event payload that asks for a popup to be shown or hidden behind the cover. By default it shows
 * the popup, stacks it and dims the cover to alpha 230 of 255.
 */
using GameEvent.Contracts;
using UnityEngine;

public class ShowUIWithCoverEvent : IGameEvent
{
    public ShowUIWithCoverEvent(RectTransform popupTransform, bool isShow = true, bool isStack = true, float alpha = 230f)
    {
        PopupTransform = popupTransform;
        this.isStackLayer = isStack;
        this.isShow = isShow;
        this.alpha = alpha;
    }

    public RectTransform PopupTransform { get; set; }
    public bool isShow = false;
    public float alpha = 0;
    public bool isStackLayer = true;
}
