/*
 * Defines a recipe asset whose ingredient list OnValidate keeps at exactly recipeSize entries.
 * CanCraftWith compares those ingredients with crafting slots position by position. The dict
 * property loads every recipe from Resources once and keys it by asset name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "New Recipe", menuName = "uVOXEL Recipe", order = 999)]
public class RecipeTemplate : ScriptableObject
{
    public static int recipeSize = 4;
    [SerializeField] List<ItemTemplate> ingredients = new List<ItemTemplate>(recipeSize);
    public ItemTemplate result;

    public bool CanCraftWith(List<Item> slots)
    {
        // A recipe whose ingredients are all null never matches. Slots beyond the ingredient count
        // are not checked.
        if (ingredients.Any(it => it != null) && slots.Count >= ingredients.Count)
        {
            for(int i=0; i<ingredients.Count; ++i)
            {
                // check slot:ingredient pairs
                if (ingredients[i] != null)
                {
                    // Slots match by name only, so any valid item with the same name as the
                    // template counts.
                    if (!slots[i].valid || slots[i].name != ingredients[i].name)
                    {
                        return false;                        
                    }    
                }
                else if (slots[i].valid)                
                {
                    // An empty ingredient position needs an empty slot, which keeps the layout
                    // exact.
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    private static Dictionary<string, RecipeTemplate> cache;

    public static Dictionary<string, RecipeTemplate> dict
    {
        get
        {
            // Filled once, so later assets are not picked up. Two recipes with the same name make
            // ToDictionary throw.
            if (cache == null)
            {
                // put all available ScriptableObjects of this type into a dictionary
                cache = Resources.LoadAll<RecipeTemplate>("").ToDictionary(recipe => recipe.name, recipe => recipe);
            }
            return cache;
        }
    }

    // validate //////////////////////////////////////////////////////////////

    private void OnValidate()
    {
        // we should always have 'recipeSize' ingredients. add until > count
        for (int i = ingredients.Count; i < recipeSize; ++i)
            ingredients.Add(null);

        // remove any ingredients beyond 'recipeSize'
        for (int i = ingredients.Count - 1; i >= recipeSize; --i)
            ingredients.RemoveAt(i);
    }
}
