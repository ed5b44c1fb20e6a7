/*
 * Replaces every material slot of this object's MeshRenderer once in Awake, picking from
 * MenuInfo's TransStageMaterial list in the select scene and from StageMaterial elsewhere.
 */
using UnityEngine;
using Util.Singleton;

public class ChangeColor : MonoBehaviour
{
    public bool isWhite;
    Material material;
    void Awake()
    {

        var meshRenderer = GetComponent<MeshRenderer>();
        // Renderer.materials hands back a copy of the array, so slots are changed in this array
        // and then assigned back to the renderer to take effect.
        var materials = meshRenderer.materials;
        if (isWhite)
        {
            for (int i = 0; i < materials.Length; i++)
            {
                if (StageManager.isSelectScene)
                {
                    // The last entry of the list goes into every slot; the random branch below
                    // never reaches that entry.
                    materials[i] = SingletonMonoBehaviour<MenuInfo>.Instance.TransStageMaterial[SingletonMonoBehaviour<MenuInfo>.Instance.TransStageMaterial.Length - 1];
                }
                else
                {
                    materials[i] = SingletonMonoBehaviour<MenuInfo>.Instance.StageMaterial[SingletonMonoBehaviour<MenuInfo>.Instance.StageMaterial.Length - 1];
                }
                meshRenderer.materials = materials;
            }
        }
        else
        { 
            for (int i = 0; i < meshRenderer.materials.Length; i++)
            {
                if (StageManager.isSelectScene)
                {
                    // Random.Range with ints excludes its upper bound, so with five materials the
                    // pick is an index from 0 to 3.
                    material = SingletonMonoBehaviour<MenuInfo>.Instance.TransStageMaterial[Random.Range(0, SingletonMonoBehaviour<MenuInfo>.Instance.TransStageMaterial.Length - 1)];
                }
                else
                {
                    material = SingletonMonoBehaviour<MenuInfo>.Instance.StageMaterial[Random.Range(0, SingletonMonoBehaviour<MenuInfo>.Instance.StageMaterial.Length - 1)];
                }
                // Each slot gets its own pick.
                materials[i] = material;
                meshRenderer.materials = materials;
            }
        }
    }

}
