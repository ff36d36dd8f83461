/*
 * Shows one floating combat number. Each Show method places the object, raises the text by
 * heightOffset, picks that kind's font, material and size, writes the text and activates the
 * object.
 */
using DG.Tweening;
using Gameplay;
using UnityEngine;

namespace Gameplay {
	public class TextMeshEffect : MonoBehaviour {
		[SerializeField] Transform thisTrans;
		[SerializeField] Transform transText;
		[SerializeField] TextMesh textMesh;
		[SerializeField] MeshRenderer meshRenderer;
		[Space(10)]
		[SerializeField] Font fontNormalDamage;
		[SerializeField] Material matNormalDamage;
		[Space(10)]
		[SerializeField] Font fontCritNMiss;
		[SerializeField] Material matCritNMiss;
		[Space(10)]
		[SerializeField] Font fontHealing;
		[SerializeField] Material matHealing;
		[Space(10)]
		[SerializeField] Font fontDamageOverTime;
		[SerializeField] Material matOverTime;
		string textMiss = "Miss";

		public void SetTextLayer() {
			// The text is drawn on the UI sorting layer at order 0.
			meshRenderer.sortingLayerName = "UI";
			meshRenderer.sortingOrder = 0;
		}
		public void ShowTextNormalDamage(int damageValue, Vector3 position, float heightOffset) {
			thisTrans.position = position;
			transText.localPosition = new Vector3(0, heightOffset, 0);
			textMesh.font = fontNormalDamage;
			meshRenderer.material = matNormalDamage;
			textMesh.characterSize = 0.1f;
			textMesh.text = damageValue.ToString();
			gameObject.SetActive(true);
		}
		/// <summary>
		/// Crits use a larger size, 0.15, and prefix the number with an exclamation mark.
		/// </summary>
		public void ShowTextCritDamage(int damageValue, Vector3 position, float heightOffset) {
			thisTrans.position = position;
			transText.localPosition = new Vector3(0, heightOffset, 0);
			textMesh.font = fontCritNMiss;
			meshRenderer.material = matCritNMiss;
			textMesh.characterSize = 0.15f;
			textMesh.text = string.Format("!{0}", damageValue);
			gameObject.SetActive(true);
		}
		public void ShowTextMiss(Vector3 position, float heightOffset) {
			thisTrans.position = position;
			transText.localPosition = new Vector3(0, heightOffset, 0);
			textMesh.font = fontCritNMiss;
			meshRenderer.material = matCritNMiss;
			textMesh.characterSize = 0.1f;
			textMesh.text = textMiss;
			gameObject.SetActive(true);
		}
		public void ShowTextDamageOverTime(int damageValue, Vector3 position, float heightOffset) {
			thisTrans.position = position;
			transText.localPosition = new Vector3(0, heightOffset, 0);
			textMesh.font = fontDamageOverTime;
			meshRenderer.material = matOverTime;
			textMesh.characterSize = 0.1f;
			// The value is negated for display. For example, 25 shows as -25, and a negative input
			// shows without a minus sign.
			textMesh.text = (-damageValue).ToString();
			gameObject.SetActive(true);
		}
		public void ShowTextHealing(int value, Vector3 position, float heightOffset) {
			thisTrans.position = position;
			transText.localPosition = new Vector3(0, heightOffset, 0);
			textMesh.font = fontHealing;
			meshRenderer.material = matHealing;
			textMesh.characterSize = 0.1f;
			// Healing is prefixed with a plus sign, for example +40.
			textMesh.text = string.Format("+{0}", value);
			gameObject.SetActive(true);
		}
		public void DisableGameObject() {
			gameObject.SetActive(false);
		}
	}
}
