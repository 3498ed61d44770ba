/*
 * Tracks every material it creates in a static list so that OnApplicationQuit can destroy them. It
 * also caches materials by source or shader name plus texture instance id, so callers with the
 * same source and texture share one material. createMaterial always makes a new copy without
 * consulting the cache. createCachedMaterial returns a live cached entry or builds and stores a
 * new one, and records which happened in prevWasNew.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialManager : BaseMonoBehaviour
{
    private static string materialString;

    /// <summary>
    /// Every material made here, cached or not; destroyed and emptied on application quit.
    /// </summary>
    private static List<Material> materials = new List<Material>();

    /// <summary>
    /// The key is the name, an underscore, then the texture instance id; for example, a material
    /// named Sprite with texture id 1234 gives Sprite_1234. Sources with the same name and texture
    /// map to the same entry.
    /// </summary>
    private static Dictionary<string, Material> cachedMaterials = new Dictionary<string, Material>();

    /// <summary>
    /// Set by each createCachedMaterial call: true when a new material was built, false on a cache
    /// hit.
    /// </summary>
    public static bool prevWasNew = false;

    /// <summary>
    /// When true, addMaterial records the caller's stack trace for every uncached material.
    /// </summary>
    private static bool logging = false;

    /// <summary>
    /// Each createMaterial overload makes a new material and tracks it for destruction at quit,
    /// without reading or filling the cache.
    /// </summary>
    public static Material createMaterial(Material source)
    {
        Material material = new Material(source);
        MaterialManager.addMaterial(material);
        return material;
    }

    public static Material createMaterial(Shader shader)
    {
        Material material = new Material(shader);
        MaterialManager.addMaterial(material);
        return material;
    }

    public static Material createMaterial(string shaderDescription)
    {
        Material material = new Material(shaderDescription);
        MaterialManager.addMaterial(material);
        return material;
    }

    public static Material createCachedMaterial(Material source, Texture texture)
    {
        string key = source.name + "_" + texture.GetInstanceID();
        if (cachedMaterials.ContainsKey(key))
        {
            Material material = MaterialManager.cachedMaterials[key];
            // An entry whose material was destroyed, for example by destroyMaterial, compares
            // equal to null, so it falls through and is rebuilt below.
            if (material != null)
            {
                MaterialManager.prevWasNew = false;
                return material;
            }
        }
        MaterialManager.prevWasNew = true;
        // The copy gets the texture; the source material is left unchanged.
        Material newMaterial = new Material(source);
        newMaterial.mainTexture = texture;
        MaterialManager.materials.Add(newMaterial);
        // Overwrites a stale entry in place, since Add would throw on an existing key.
        if (MaterialManager.cachedMaterials.ContainsKey(key))
        {
            MaterialManager.cachedMaterials[key] = newMaterial;
        }
        else
        {
            MaterialManager.cachedMaterials.Add(key, newMaterial);
        }
        return newMaterial;
    }

    public static Material createCachedMaterial(Shader shader, Texture texture)
    {
        // Same steps as the Material overload, keyed by shader name instead of material name.
        string key = shader.name + "_" + texture.GetInstanceID();
        if (cachedMaterials.ContainsKey(key))
        {
            Material material = MaterialManager.cachedMaterials[key];
            if (material != null)
            {
                MaterialManager.prevWasNew = false;
                return material;
            }
        }
        MaterialManager.prevWasNew = true;
        Material newMaterial = new Material(shader);
        newMaterial.mainTexture = texture;
        MaterialManager.materials.Add(newMaterial);
        if (MaterialManager.cachedMaterials.ContainsKey(key))
        {
            MaterialManager.cachedMaterials[key] = newMaterial;
        }
        else
        {
            MaterialManager.cachedMaterials.Add(key, newMaterial);
        }
        return newMaterial;
    }

    private static string getMaterialName(Material material)
    {
        return material.name + "_" + MaterialManager.getTextureName(material.mainTexture);
    }

    private static string getTextureName(Texture texture)
    {
        return string.Empty + texture.GetInstanceID();
    }

    private static void addMaterial(Material material)
    {
        MaterialManager.materials.Add(material);
        if (MaterialManager.logging)
        {
            string text = string.Empty;
            text += StackTraceUtility.ExtractStackTrace();
            text += "\n\n";
            // The relative file name resolves against the process's current directory.
            System.IO.File.AppendAllText("material_log.txt", text);
        }
    }

    public static void destroyMaterial(Material material)
    {
        // Leaves any cachedMaterials entry in place; a later lookup with that key sees the
        // destroyed material as null and builds a new one.
        MaterialManager.materials.Remove(material);
        // Passing false refuses to destroy asset materials, only runtime ones.
        UnityEngine.Object.DestroyImmediate(material, false);
    }

    /// <summary>
    /// An instance message, so this cleanup runs only if a MaterialManager component is in a scene.
    /// Already destroyed entries are skipped by the null check, and clearing both collections makes
    /// later cached lookups start empty.
    /// </summary>
    public void OnApplicationQuit()
    {
        foreach (Material material in MaterialManager.materials)
        {
            if (material != null)
            {
                UnityEngine.Object.DestroyImmediate(material, false);
            }
        }
        MaterialManager.materials.Clear();
        MaterialManager.cachedMaterials.Clear();
    }
}
