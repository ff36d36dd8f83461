/*
 * Lights the first n of this object's child stars and dims the rest. Awake appends each child's
 * StarOfMapItem in child order, and SetStar walks that list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapSystem.UI_Controler
{
	public class MapItemStarManager : MonoBehaviour
	{
		[SerializeField] private List<StarOfMapItem> _stars = new List<StarOfMapItem> ();

		private void Awake ()
		{
			for (int i = 0; i < transform.childCount; i++) 
			{
				_stars.Add (transform.GetChild (i).GetComponent <StarOfMapItem> ());
			}
		}

		public void SetStar(int star)
		{
			for (int i = 0; i < _stars.Count; i++) 
			{
				if (i < star) 
				{
					_stars [i].RefreshUi (true);
				} 
				else
				{
					_stars [i].RefreshUi (false);
				}
			}			
		}
	}
}
