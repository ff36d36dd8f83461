/*
 * Registers a TrashMan recycle bin for every prefab in fxPrefab, then waits two seconds. After
 * that it loops for the object's lifetime, asking the CharacterEffectManager found in Awake to
 * show a random effect every two seconds. The static helpers spawn pooled instances at the origin
 * once their bins are registered.
 */
using Gameplay;
using TrashDash;
using UnityEngine;
using System.Collections;

public class TestCharacterEffectManager : MonoBehaviour
{
    public GameObject [] fxPrefab;
    private CharacterEffectManager character;

    private void Awake()
    {
        character = FindObjectOfType<CharacterEffectManager>();
    }

    // Use this for initialization
    IEnumerator Start ()
    {
        foreach (var fx in fxPrefab)
        {
            InitRecycle(fx);
        }
        yield return new WaitForSeconds(2);
        while (true)
        {
            // Random.Range with int bounds excludes the maximum, so only fxPrefab[0] or
            // fxPrefab[1] is picked. The array needs at least two entries.
            int fxIndex = Random.Range(0, 2);
            Debug.Log(fxIndex);
            // Yields 0, 1 or 2 as the position index.
            int posIndex = Random.Range(0, 3);
	        character.GetEffect(fxPrefab[fxIndex], posIndex, 0f, 0f, 0.5f);
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// A prefab's bin must be registered before SpawnObject or SpawnGameObject can spawn it.
    /// </summary>
    public static void InitRecycle(GameObject fxPrefab)
    {
        var recycle = new TrashManRecycleBin
        {
            prefab = fxPrefab
        };
        TrashMan.manageRecycleBin(recycle);
    }

    public static SkillEffect SpawnObject(GameObject prefab)
    {
        var go = TrashMan.spawn(prefab,Vector3.zero, default(Quaternion));
        return go.GetComponent<SkillEffect>();
    }

    public static GameObject SpawnGameObject(GameObject prefab)
    {
        var go = TrashMan.spawn(prefab, Vector3.zero, default(Quaternion));
        return go;
    }
}
