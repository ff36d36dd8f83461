/*
 * Drives a row of toggle tabs. Awake gathers one Toggle per direct child of the container, in
 * child order, and every other method addresses a tab by that index. Callbacks are attached to a
 * toggle's change event and fire only when the tab turns on.
 */
using Extensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common.UI
{
    public class TabManager : MonoBehaviour
    {
        [SerializeField] private Transform _tabContainer;

        [SerializeField] private ToggleGroup _toggleGroup;
        private List<Toggle> _listTab = new List<Toggle>();

        private void Awake()
        {
            // Each child is expected to carry a Toggle; a child without one stores null at its
            // index.
            for (int i = 0; i < _tabContainer.childCount; i++)
            {
                _listTab.Add(_tabContainer.GetChild(i).GetComponent<Toggle>());
            }
        }

        /// <summary>
        /// Only the upper bound is checked, so pos must not be negative. Turning an off tab on
        /// raises its change event, and within the toggle group it turns the others off.
        /// </summary>
        public void SetTabActive(int pos)
        {
            if (pos < _listTab.Count)
            {
                _listTab[pos].isOn = true;
            }
        }

        public Toggle GetTabActive()
        {
            return _toggleGroup.GetToggleActive();
        }

        /// <summary>
        /// Thêm action cho tab, giữ nguyên các action cũ
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="unityAction"></param>
        public void AddCallBack(int pos, UnityAction unityAction)
        {
            if (pos < _listTab.Count)
            {
                // The wrapper ignores the turn-off change, so unityAction runs once each time the
                // tab becomes selected.
                _listTab[pos].onValueChanged.AddListener((arg0) => { if (arg0) unityAction(); });
            }
        }

        /// <summary>
        /// Xóa hết các hành đồng cũ rồi add mới
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="callBack"></param>
        public void SetCallBack(int pos, UnityAction callBack)
        {
            if (pos < _listTab.Count)
            {
                // RemoveAllListeners clears only listeners added from code, not ones set up in the
                // Inspector.
                _listTab[pos].onValueChanged.RemoveAllListeners();
                _listTab[pos].onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        callBack();
                    }
                });
            }
        }

        public delegate void TabSwicthDelegate();
    }
}
