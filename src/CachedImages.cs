/*
 * Loads the sprites under several Resources folders into static lists sorted by sprite name, and
 * builds a name-to-sprite map for flags. loadImages must run before the lists are read, since
 * until then every list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CachedImages : MonoBehaviour 
{
	public static List<Sprite> Patterns = new List<Sprite>();
	public static List<Sprite> MaskAndShapes = new List<Sprite>();
	public static List<Sprite> Symbols = new List<Sprite>();
	public static List<Sprite> OverlayShapes = new List<Sprite>();
	public static List<Sprite> Jerseys = new List<Sprite>();
	public static List<Sprite> Sponsors = new List<Sprite>();
	public static Dictionary<string,Sprite> flags = new Dictionary<string, Sprite>();
	
	public static void loadImages()
	{
		// Sorting by name fixes each sprite's index, so for names "a" and "b" index 0 is always
		// "a", wherever the list is used.
		Patterns = Resources.LoadAll<Sprite>("clubkit/patterns").ToList().OrderBy(item=>item.name).ToList();
		MaskAndShapes = Resources.LoadAll<Sprite>("clubkit/maskandshapes").ToList().OrderBy(item=>item.name).ToList();
		Symbols = Resources.LoadAll<Sprite>("clubkit/symbols").ToList().OrderBy(item=>item.name).ToList();
		OverlayShapes = Resources.LoadAll<Sprite>("clubkit/overlayshapes").ToList().OrderBy(item=>item.name).ToList();
		Jerseys = Resources.LoadAll<Sprite>("clubkit/jerseys").ToList().OrderBy(item=>item.name).ToList();
		Sponsors = Resources.LoadAll<Sprite>("sponsors").ToList().OrderBy(item=>item.name).ToList();

		var orderedList = Resources.LoadAll<Sprite>("flags").ToList().OrderBy(item=>item.name).ToList();
		for (int i = 0; i < orderedList.Count; i++) {
			// Setting by indexer means a repeated name overwrites the earlier sprite instead of
			// throwing, and since the dictionary is never cleared, a second load keeps old
			// entries.
			flags[orderedList[i].name] = orderedList[i];
		}
	}
}
