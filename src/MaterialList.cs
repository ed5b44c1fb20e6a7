/*
 * Wraps a material list in a serializable class for Unity inspector fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MaterialList
{
    public List<Material> List = new List<Material>();
}
