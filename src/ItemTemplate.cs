using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemTemplate : ScriptableObject
{
    public Sprite image;

    private static Dictionary<string, ItemTemplate> cache;

    public static Dictionary<string, ItemTemplate> dict
    {
        get
        {
            // all item templates by name, as RecipeTemplate.dict does for recipes
            if (cache == null)
                cache = Resources.LoadAll<ItemTemplate>("").ToDictionary(item => item.name, item => item);
            return cache;
        }
    }
}
