/*
 * Builds a grid map of the rooms that share the current dungeon's id2 and are marked as mapped in
 * playData, placing one copy of mapimage per room under mapbase. init marks the current dungeon as
 * mapped, destroys the tiles from any earlier call, and draws the other rooms first. It then draws
 * the current room, which is added as the last child. Each tile hides its exits, flag and boss
 * markers according to the room data, and the current tile is tinted and shows which side it was
 * entered from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMap : MonoBehaviour
{
	[SerializeField]
	private GameObject mapbase;

	[SerializeField]
	private GameObject mapimage;

	[SerializeField]
	private Text dungeonname;

	/// <summary>
	/// Holds the tiles made by the last init call so the next call can destroy them before
	/// rebuilding; it is null until init first runs.
	/// </summary>
	private List<GameObject> mapping;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void init(DungeonData nowdungeondata)
	{
		dungeonname.text = nowdungeondata.getName();

		// This is set before the drawing below, which reads the mapping state through getMapping.
		gameManager.playData.setMapping(nowdungeondata.id);

		if (mapping != null)
		{
			for (int i = 0; i < mapping.Count; i++)
			{
				Destroy(mapping[i]);
			}
		}
		mapping = new List<GameObject>();

		string id2 = nowdungeondata.id2;
		List<DungeonData> dungeonlist = new List<DungeonData>();
		DungeonData[] dungeondb = dataManager.getDungeonDB();
		for (int i = 0; i < dungeondb.Length; i++)
		{
			if (dungeondb[i].id2 == id2)
			{
				dungeonlist.Add(dungeondb[i]);
			}
		}

		DungeonData nowdd = null;

		for (int i = 0; i < dungeonlist.Count; i++)
		{
			// A negative mapposx or mapposy keeps a room off the map, the current room included.
			if (dungeonlist[i].mapposx > -1 && dungeonlist[i].mapposy > -1)
			{
				if (dungeonlist[i].id != nowdungeondata.id)
				{
					if (gameManager.playData.getMapping(dungeonlist[i].id))
					{
						GameObject obj = Instantiate(mapimage);
						mapping.Add(obj);

						obj.transform.SetParent(mapbase.transform);
						obj.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
						// The column comes from mapposy and the row from mapposx, 30 units per
						// cell, with rows going downward: mapposx 2 and mapposy 3 give (90, -60).
						Vector2 pos = new Vector2(dungeonlist[i].mapposy * 30.0f, dungeonlist[i].mapposx * -30.0f);
						obj.GetComponent<RectTransform>().anchoredPosition = pos;

						// The nextto slots 0 to 3 match the Up, Right, Down and Left exits, and an
						// empty slot hides that exit.
						if (dungeonlist[i].nextto[0] == string.Empty)
						{
							obj.transform.Find("Image/Up").gameObject.SetActive(false);
						}
						if (dungeonlist[i].nextto[1] == string.Empty)
						{
							obj.transform.Find("Image/Right").gameObject.SetActive(false);
						}
						if (dungeonlist[i].nextto[2] == string.Empty)
						{
							obj.transform.Find("Image/Down").gameObject.SetActive(false);
						}
						if (dungeonlist[i].nextto[3] == string.Empty)
						{
							obj.transform.Find("Image/Left").gameObject.SetActive(false);
						}
						if (dungeonlist[i].shortcutdungeon == string.Empty)
						{
							obj.transform.Find("Image/Flag").gameObject.SetActive(false);
						}
						// The boss marker is hidden when there is no boss or when its event flag
						// is above zero.
						if (dungeonlist[i].boss == string.Empty || gameManager.playData.getEventFlag(null, dungeonlist[i].boss) > 0)
						{
							obj.transform.Find("Image/Boss").gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// The current room is kept here and drawn after this loop.
					nowdd = dungeonlist[i];
				}
			}
		}

		if (nowdd != null && nowdd.mapposx > -1 && nowdd.mapposy > -1)
		{
			if (gameManager.playData.getMapping(nowdd.id))
			{
				GameObject obj = Instantiate(mapimage);
				mapping.Add(obj);

				obj.transform.SetParent(mapbase.transform);
				obj.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
				Vector2 pos = new Vector2(nowdd.mapposy * 30.0f, nowdd.mapposx * -30.0f);
				obj.GetComponent<RectTransform>().anchoredPosition = pos;

				if (nowdd.nextto[0] == string.Empty)
				{
					obj.transform.Find("Image/Up").gameObject.SetActive(false);
				}
				if (nowdd.nextto[1] == string.Empty)
				{
					obj.transform.Find("Image/Right").gameObject.SetActive(false);
				}
				if (nowdd.nextto[2] == string.Empty)
				{
					obj.transform.Find("Image/Down").gameObject.SetActive(false);
				}
				if (nowdd.nextto[3] == string.Empty)
				{
					obj.transform.Find("Image/Left").gameObject.SetActive(false);
				}

				obj.transform.Find("Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 0.5f);

				// The exit on the side opposite fromdirect is tinted red, so NORTH marks Down and
				// EAST marks Left.
				if (gameManager.playData.fromdirect == DIRECT.NORTH)
				{
					obj.transform.Find("Image/Down").GetComponent<Image>().color = new Color(1.0f, 0.5f, 0.5f);
				}
				if (gameManager.playData.fromdirect == DIRECT.EAST)
				{
					obj.transform.Find("Image/Left").GetComponent<Image>().color = new Color(1.0f, 0.5f, 0.5f);
				}
				if (gameManager.playData.fromdirect == DIRECT.SOUTH)
				{
					obj.transform.Find("Image/Up").GetComponent<Image>().color = new Color(1.0f, 0.5f, 0.5f);
				}
				if (gameManager.playData.fromdirect == DIRECT.WEST)
				{
					obj.transform.Find("Image/Right").GetComponent<Image>().color = new Color(1.0f, 0.5f, 0.5f);
				}

				if (nowdd.shortcutdungeon == string.Empty)
				{
					obj.transform.Find("Image/Flag").gameObject.SetActive(false);
				}
				if (nowdd.boss == string.Empty || gameManager.playData.getEventFlag(null, nowdd.boss) > 0)
				{
					obj.transform.Find("Image/Boss").gameObject.SetActive(false);
				}
			}
		}

		// init leaves the map panel inactive, so it has to be activated separately to be seen.
		gameObject.SetActive(false);
	}
}
