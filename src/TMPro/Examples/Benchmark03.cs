/*
 * Spawns NumberOfNPC text objects at the world origin when the scene starts, each showing a yellow
 * "@" at font size 96. SpawnType 0 builds them with TextMeshPro components; any other value uses
 * the legacy TextMesh with TheFont.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }


        // Start is called before the first frame update
        void Start()
        {
            // SpawnType is read on every pass but never changes inside the loop, so all spawned
            // objects use the same text component.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // This branch needs TheFont assigned. Its material goes on the renderer so the
                    // glyphs draw from that font's texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }

            }
        }
    }
}
