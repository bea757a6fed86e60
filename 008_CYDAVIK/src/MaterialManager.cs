/*
 * Cache of Material instances keyed by string. The shader overloads of MaterialGet create a
 * material and store it on a miss, while the plain overload only looks up and logs an error when
 * the key is missing. Unload destroys every cached material and sets the dictionary to null. Setup
 * is private and runs only in the constructor, so a new manager is needed after Unload.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManager
{
    private Dictionary<string, Material> materials;

    //--------------------------------------
    // INITIALIZE
    //--------------------------------------

    public MaterialManager()
    {
        Setup();
    }

    //--------------------------------------
    // PUBLIC METHODS
    //--------------------------------------

    public void MaterialAdd(string key, Material material)
    {
        // A duplicate key logs an error and keeps the first material; the new one is not stored.
        if (materials.ContainsKey(key))
        {
            Debug.LogError("There is already a material for \"" + key + "\" ");
            return;
        }

        materials.Add(key, material);
    }

    //--------------------------------------

    public Material MaterialGet(string key)
    {
        Material result = null;

        // A missing key logs an error and returns null, whereas the shader overloads create a
        // material instead.
        if (!materials.ContainsKey(key))
        {
            Debug.LogError("There is no material for \"" + key + "\" ");
        }
        else
        {
            result = materials[key];
        }

        return result;
    }

    //--------------------------------------

    public Material MaterialGet(string key, string shader_name)
    {
        Shader shader = Shader.Find(shader_name);
        return MaterialGet(key, shader);
    }

    public Material MaterialGet(string key, Shader shader)
    {
        Material result = null;

        if (materials.ContainsKey(key))
        {
            result = materials[key];
        }

        // Once a key holds a material, the same material comes back for it, and a different shader
        // passed later is ignored.
        if (result == null)
        {
            result = MaterialCreate(shader);
            MaterialAdd(key, result);
        }

        return result;
    }

    //--------------------------------------

    public Material MaterialCreate(Shader shader)
    {
        Material material = new Material(shader);
        return material;
    }

    public Material MaterialCreate(string shader_name)
    {
        Shader shader = Shader.Find(shader_name);
        return MaterialCreate(shader);
    }

    //--------------------------------------
    // SETUP
    //--------------------------------------

    private void Setup()
    {
        materials = new Dictionary<string, Material>();
    }

    //--------------------------------------
    // REMOVE
    //--------------------------------------

    public void CleanUp()
    {
        Unload();
    }

    public void Unload()
    {
        foreach (KeyValuePair<string, Material> kvp in materials)
        {
            // Object here is UnityEngine.Object. Every cached material is destroyed, including any
            // that callers still hold a reference to.
            Object.Destroy(materials[kvp.Key]);
        }

        // After this, every method that touches materials throws NullReferenceException, and so
        // does a second Unload.
        materials = null;
    }

}
