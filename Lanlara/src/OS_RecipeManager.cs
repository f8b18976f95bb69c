/*
 * Holds the recipe list loaded from server data, with a match flag per recipe that says whether
 * the player holds enough of every ingredient. syncData replaces the list and recomputes the
 * flags. buildData also reruns each time the inventory update event fires while the component is
 * enabled. Lookups find a recipe by id, or the one a commander's special level selects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OS_RecipeManager : DorroRix.MonoSingletonBase<OS_RecipeManager>, IMCSServerData {
	
	public List<OS_RecipeInfo> recipes;
	public string server_key;

	private void OnEnable()
	{
		OS_PlayerData.OnPlayerDataInventoryItemUpdated += OS_PlayerData_OnPlayerDataInventoryItemUpdated;
	}


	void OS_PlayerData_OnPlayerDataInventoryItemUpdated()
	{
		buildData ();
	}

	private void OnDisable()
	{
		OS_PlayerData.OnPlayerDataInventoryItemUpdated -= OS_PlayerData_OnPlayerDataInventoryItemUpdated;
	}



	public void buildData()
	{
		foreach (OS_RecipeInfo recipe in recipes)
		{
			recipe.updateMatch();
		}
	}

	public void syncData( Hashtable serverLevel )
	{
		// If the key is absent, the current list and flags stay as they were.
		if( serverLevel.ContainsKey( server_key ) )
		{
			recipes.Clear();
			// Expects the server entry to be a table whose "$content" holds an array of recipe
			// tables.
			ArrayList array = ( serverLevel[ server_key ] as Hashtable )[ "$content" ] as ArrayList;
			foreach( Hashtable item in array )
			{
				OS_RecipeInfo info = new OS_RecipeInfo();
				
				info.recipi_id = item.getString( "recipi_id" );
				info.level = item.getInt ( "level" );
				info.client_version = item.getString( "client_version" );

				foreach( Hashtable ingredient in item["ingredients"] as ArrayList )
				{
					OS_Ingredient obj = new OS_Ingredient();
					obj.item_id = ingredient.getString( "item_id" );
					obj.cnt = ingredient.getInt ( "cnt" );
					info.ingredients.Add( obj );
				}
				
				recipes.Add( info );
			}
			
			buildData();
		}
	}

	public OS_RecipeInfo getRecipe( string recipe_id )
	{
		// Returns null when no recipe has that id.
		return recipes.Find( recipe=>recipe.recipi_id.Equals( recipe_id ) );
	}

	public OS_RecipeInfo getActiveRecipeForCommander( string inventory_id )
	{
		OS_PD_CommanderInfo commander = OS_PlayerData.instance.getCommander( inventory_id );
		// Clamps the special level to the last recipe index. With level 5 and three recipes, the
		// index is 2.
		int recipe_idx = (int)Mathf.Min( commander.SpecialLevelEffective, commander.recipes.Count-1);
		return getRecipe( commander.recipes[ recipe_idx ] );
	}

}



[System.Serializable]
public class OS_RecipeInfo
{
	public string recipi_id;
	public int level;
	public List<OS_Ingredient> ingredients;
	public bool match;
	public string client_version;


	public OS_RecipeInfo()
	{
		ingredients = new List<OS_Ingredient>();
	}

	/// <summary>
	/// Stops at the first ingredient the player can't afford, and a recipe with no ingredients
	/// matches.
	/// </summary>
	public void updateMatch()
	{
		foreach (OS_Ingredient obj in ingredients)
		{
			if( !obj.isAffordable() )
			{
				match = false;
				return;
			}
		}
		
		match = true;
	}
}

[System.Serializable]
public class OS_Ingredient
{
	public string item_id;
	public int cnt;

	public bool isAffordable()
	{
		return OS_PlayerData.instance.getItemInPosessionCnt( item_id ) >= cnt;
	}
}
