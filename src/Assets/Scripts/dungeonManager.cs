/*
 * Runs a turn-based dungeon scene whose tiles are addressed 0 to 30 on both axes. It loads the
 * dungeon record, events and map, builds the map objects and characters, and then drives each
 * turn. startTurn resolves the hero's action, AI thinking, movement, tile events and the other
 * characters' actions in a fixed order, then hands over to resetAction for upkeep such as hunger,
 * poison, spawning and autosave. The coroutines wait on the public counters attackcharnum,
 * movingcharnum, killedcharnum and flagevent until they return to zero. Returning home, dying and
 * beating a boss all reset shared play data, and the scene is rebuilt through moveDungeon and
 * startDungeon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LitJson;
using UnityEngine.UI;

public class dungeonManager : MonoBehaviour {

	public GameObject playerobj;
	public GameObject heroobj;
	public GameObject UIPlayer;
	public GameObject UIAbility;
	public GameObject UIGetAbility;
	public GameObject UISetting;
	public GameObject UILevelup;
	public GameObject UIGameover;
	public GameObject UITalk;
	public GameObject UIItem;
	public GameObject UIModify;
	public GameObject UISkill;
	public GameObject UIStatus;
	public GameObject UIDeposit;
	public GameObject UIDungeon;
	public GameObject UIClear;
	public GameObject UIEnding;
	public GameObject UIDungeonName;
	public GameObject UIMap;
	public GameObject UICheat;
	public GameObject UIHelp;
	public GameObject UIReview;

	public GameObject effectdamage;
	public GameObject effectskill1;
	public GameObject effectskill2;

	/// <summary>
	/// Occupancy grid indexed [x, y]. A character of block size N fills every cell from (x, y) to
	/// (x+N-1, y-N+1). setCharPosition, getIsOneStepOkNg, getMatrixChardate and killChar all walk
	/// this same footprint, so a change to the layout must be made in all of them. startDungeon
	/// replaces the grid with an empty one on each dungeon entry.
	/// </summary>
	public CharData[,] matrixCharObj = null;
	/// <summary>
	/// Set once the hero's death has been handled, so the game-over UI and the death penalty run
	/// only once even though resetAction, startMove and startTrap each check HP. setDeathPenalty
	/// clears it again.
	/// </summary>
	private bool isherodown = false;

	public GameObject herostatus;
	public GameObject[] status;
	[SerializeField]
	private GameObject herocomment;
	private bool iscomment;

	public GameObject DungeonObjBox;
	public GameObject CharObjBox;

	private string[,] mapdata;
	public DungeonData dungeondata;
	public List<EventData> eventdata;
	public List<string> encountdata;
	public List<string> rareencountdata;

	/// <summary>
	/// Attacks still resolving. actionChar raises it for skills, and startMove waits each frame
	/// until it reads zero before playing effects. resetAction zeroes it at the end of upkeep.
	/// </summary>
	public int attackcharnum;
	/// <summary>
	/// After issuing moves, startMove waits until this returns to zero.
	/// </summary>
	public int movingcharnum;
	/// <summary>
	/// killChar raises this once for each non-hero it removes, and the turn waits until it falls
	/// back to zero. resetAction zeroes it.
	/// </summary>
	public int killedcharnum;
	/// <summary>
	/// Read by startMove after movement. 1 makes the turn wait. -1 ends the turn without upkeep and
	/// is reset to 0. Any other value lets the turn continue.
	/// </summary>
	public int flagevent;
	/// <summary>
	/// Set false at dungeon start and after normal upkeep. resetAction sets it true only when it
	/// starts a turn by itself for an incapacitated hero.
	/// </summary>
	public bool isturn;

	/// <summary>
	/// Cleared at the start of each turn. If it is true after the hero's action, startMove plays a
	/// jump and calls returnhome instead of finishing the turn.
	/// </summary>
	public bool isreturn;
	/// <summary>
	/// startMove replaces this with an empty effect container each turn. startTrap plays whatever
	/// it holds as its own damage sequence.
	/// </summary>
	public EffectData trapeffect;

	/// <summary>
	/// Computed by setDamageFloor on entry. resetAction applies the floor damage only while it is
	/// true.
	/// </summary>
	private bool isfloordamage;

	/// <summary>
	/// Tile where the last boss fell, saved by showBossDefeat so the stairs and the boss chest can
	/// be placed there after the coroutine's delays.
	/// </summary>
	private int bossx;
	private int bossy;

	[SerializeField]
	private GameObject darknessobj;
	[SerializeField]
	private RectTransform darknesstransform;
	[SerializeField]
	private GameObject fogobj;

	/// <summary>
	/// Holds the full bag list from just before setDeathPenalty trimmed it.
	/// </summary>
	public List<ItemData> evacuationbag;

	/// <summary>
	/// Press counter for buttonCheat. resetcallcheat zeroes it.
	/// </summary>
	private int callcheat;

	public GameObject subcamera;

	/// <summary>
	/// Template event. getMapEvent clones it for each tile that holds a dropped item, so the
	/// template itself is never placed.
	/// </summary>
	private EventData dropevent;

	// Use this for initialization
	void Start () {
		// mainManager must point at this object before startDungeon runs, since startMove reaches
		// eventManager through it.
		gameManager.mainManager = this.gameObject;
		dropevent = dataManager.findEventDB ("ITEM-DROP");
		// Any GAME_MODE other than NEWGAME counts as resuming. startDungeon then keeps the saved
		// positions and skips party placement and the initial spawn.
		if (gameManager.GAME_MODE == "NEWGAME") {
			startDungeon (false);
		} else {
			startDungeon (true);
		}
		showHeroStatus ();
		isherodown = false;
		iscomment = false;

		gameManager.playData.getHeroData ().getLink3DObj ().GetComponent<ObjControler> ().showEquip ();

		//show map
		Debug.Log("マッピング表示処理1");
		this.UIMap.GetComponent<UIMap> ().init (dungeondata);

		//レビュー依頼（起動回数を数え終わっていて、まだ答えていないとき）
		if (gameManager.systemData.bootnum == 0 && gameManager.systemData.reviewresult == 0) {
			Instantiate (UIReview);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Builds the scene for playData.dungeonID: a fresh occupancy grid, the dungeon record, its
	/// events, the map, the map objects and the camera, then the characters. isloadmap true means
	/// resuming saved data, so the party is not re-placed around the hero, nothing spawns and
	/// resetAction skips turn upkeep. loadEventData and loadMapData must run before setMapObj and
	/// before any placement, because getMapEvent and getMapStatus read what they load.
	/// </summary>
	public void startDungeon(bool isloadmap){

		matrixCharObj = new CharData[31,31];

		Debug.Log("ダンジョンデータ読み込み開始");
		dungeondata = dataManager.findDungeonDB (gameManager.playData.dungeonID);
		Debug.Log("イベントデータ読み込み開始");
		loadEventData ();
		Debug.Log("マップデータ読み込み開始");
		loadMapData ();
		Debug.Log("マップ表示処理開始");
		setMapObj ();

		//show map
		Debug.Log("マッピング表示処理");
		this.UIMap.GetComponent<UIMap> ().init (dungeondata);

		//ズーム情報の取得と反映
		setCamera ();

		//ショートカットダンジョンの出現
		DungeonData shortcutdungeon = dataManager.findDungeonDB (dungeondata.shortcutdungeon);
		// Unlocks the shortcut dungeon by adding its id to playData.dungeon only when it is
		// absent, so repeated entries never add duplicates.
		if(shortcutdungeon != null){
			bool isnew = true;
			for (int i = 0; i < gameManager.playData.dungeon.Count; i++) {
				if (gameManager.playData.dungeon [i] == shortcutdungeon.id) {
					isnew = false;
				}
			}
			if (isnew) {
				gameManager.playData.dungeon.Add(shortcutdungeon.id);
			}
		}

		//入場イベントフラグ処理１
		if (dungeondata.newdungeonevent != string.Empty) {
			// Raises the entry event flag to newdungeonflag but never lowers a flag that is
			// already higher.
			if (gameManager.playData.getEventFlag (null, dungeondata.newdungeonevent) < dungeondata.newdungeonflag) {
				gameManager.playData.setUpEventFlag (dungeondata.newdungeonevent, dungeondata.newdungeonflag);
			}
		}

		//チームの入場
		if (!isloadmap) {
			// Places each team member on the nearest free ground tile around the hero. It scans
			// squares of growing half-size step: step 0 is only the hero's own tile, which is
			// excluded, step 1 is the surrounding 3x3, step 2 the 5x5, and so on. The first tile
			// found in x-then-y order is taken. Each member is written to matrixCharObj at once,
			// so the next member skips that tile.
			if (dungeondata.pet == 1) {
				CharData hero = gameManager.playData.getHeroData ();
				for (int i = 0; i < gameManager.playData.teamchardata.Count; i++) {
					int step = 0;
					bool loop = false;
					int basex = hero.getLocationX ();
					int basey = hero.getLocationY ();
					while (loop==false) {
						for (int x = basex + step * -1; x < basex + step + 1; x++) {
							for (int y = basey + step * -1; y < basey + step + 1; y++) {
								if ((x != basex || y != basey) && getMapStatus (x, y) == "R" && getMapEvent (x, y, -1, 0, -1) == null && getMapChar (x, y) == null) {
									loop = true;
									gameManager.playData.teamchardata [i].setLocationX (x);
									gameManager.playData.teamchardata [i].setLocationY (y);
									matrixCharObj [x, y] = gameManager.playData.teamchardata [i];
								}
								if (loop) {
									break;
								}
							}
							if (loop) {
								break;
							}
						}
						step++;
					}
					gameManager.playData.activechardata.Add (gameManager.playData.teamchardata [i]);
				}
			}
		}

		//キャラ生成
		bool boss = false;
		// Index 0 of activechardata is the hero, who reuses the scene's existing player object.
		// Every other entry gets a new object from instanceCharObj. Any Cube character other than
		// Cube0 marks a boss as present for the music choice below. Damage and action flags are
		// cleared so the first upkeep treats everyone as idle.
		for (int j = 0; j < gameManager.playData.activechardata.Count; j++) {
			if (j == 0) {
				playerobj.GetComponent<ObjControler>().init(gameManager.playData.activechardata[j],matrixCharObj);
			} else {
				instanceCharObj(gameManager.playData.activechardata[j]);
			}
			if (gameManager.playData.activechardata [j].getID ().IndexOf ("Cube") > -1 && gameManager.playData.activechardata [j].getID () != "Cube0") {
				boss = true;
			}
			gameManager.playData.activechardata [j].setIsDamage (false);
			gameManager.playData.activechardata [j].setIsAction (false);
		}
		if (!isloadmap) {
			// Initial spawn on a fresh entry. The boss may be created here (encountBossOk is
			// true), and the spawn-turn timer is not used.
			loadEncountData(true,false);
		}
		showHeroStatus ();
		playerobj.GetComponent<ObjControler>().setFloatmode (gameManager.playData.getHeroData().isFloat());

		//ダンジョン初期効果設定
		setDarkness ();
		setDamageFloor ();
		// An air value of zero or more refills air to its 1000 cap on entry. Negative values drain
		// it each turn in resetAction.
		if (dungeondata.air >= 0) {
			gameManager.playData.air = 1000;
		}

		//敵ロボット売り払い
		if (dungeondata.id == "Town1") {
			gameManager.playData.deleteDispensingItem ();
		}

		//BGMの再生
		if (!boss && dungeondata.id == "Dungeon12-2") {
			
		} else {
			// Chooses the music. In Dungeon12-2 with no Cube other than Cube0 present, the current
			// track keeps playing. Otherwise the boss track plays while the boss event still
			// passes checkEvent, and the dungeon's own track plays if not.
			EventData bossevent = null;
			if (dungeondata.boss != string.Empty) {
				bossevent = dataManager.findEventDB (dungeondata.boss);
			}
			if (bossevent != null && gameManager.playData.checkEvent (bossevent)) {
				soundManager.playBGM (bossevent.bgm);
			} else {
				soundManager.playBGM (dungeondata.bgm);
			}
		}

		//カーテン閉じる
		GameObject[] curtains = GameObject.FindGameObjectsWithTag ("Curtain");
		foreach (GameObject curtain in curtains) {
			Destroy (curtain);
		}

		//残りターン・残りアクションの処理
		isturn = false;
		// resetAction is started as a coroutine, so the code below runs before its upkeep has
		// finished.
		StartCoroutine(resetAction (isloadmap,false));

		// Shows the dungeon name banner only when id2 differs from the stored value. Moving
		// between floors that share an id2 instead opens the player UI and shows the dungeon's
		// comment, if it has one.
		if (gameManager.playData.getDungeonID2 () == string.Empty || gameManager.playData.getDungeonID2 () != dungeondata.id2) {
			gameManager.playData.setDungeonID2 (dungeondata.id2);
			GameObject obj = Instantiate (UIDungeonName);
			obj.GetComponent<UIDungeonName> ().init (dungeondata);
		} else {
			Instantiate (UIPlayer);
			if (dungeondata.comment != string.Empty) {
				setcomment (dungeondata.comment, 2);
			}
		}

		// maxdungeonlevel only ever rises.
		if (gameManager.playData.maxdungeonlevel < dungeondata.showlv) {
			gameManager.playData.maxdungeonlevel = dungeondata.showlv;
		}

	}

	/// <summary>
	/// Per-turn upkeep, started by startDungeon, startMove and startTrap. With isloadmap true it
	/// only clears per-turn flags, removes status effect objects and runs the closing checks. With
	/// isprocesshungry false (dungeon entry and after traps) it skips floor damage, air, hunger and
	/// the lamp. It ends by autosaving, sending the hero home if they stand on an unusable tile,
	/// and starting the next turn at once if the hero cannot act.
	/// </summary>
	public IEnumerator resetAction(bool isloadmap,bool isprocesshungry){

		// Per-turn spawning runs unless encount is 0 or 2. Those two settings spawn only through
		// the call in startDungeon.
		if (isloadmap == false && dungeondata.encount != 0 && dungeondata.encount != 2) {
			loadEncountData(false,true);
		}

		if (isloadmap == false && isprocesshungry) {
			//空腹度の処理
			if (dungeondata.turn == 1 && gameManager.playData.stoptime == 0) {
				CharData herodata = gameManager.playData.getHeroData ();

				//定置型ダメージ床
				if (isfloordamage && getMapObject (herodata.getLocationX (), herodata.getLocationY ()) != dungeondata.nodamageobj) {
					if (herodata.ismoved) {
						soundManager.playSE ("floordamage");
						int basedamage = dungeondata.damage;
						basedamage = (int)UnityEngine.Random.Range (basedamage * 0.9f, basedamage * 1.1f);
						herodata.setHp (herodata.getHp () - basedamage);
					}
				}

				//エアータンク
				if (dungeondata.air < 0) {
					// Air changes each turn by the dungeon's negative air value plus the hero's
					// air stat, capped at 1000. For example, 1000 + (-30) + 10 leaves 980.
					gameManager.playData.air = gameManager.playData.air + dungeondata.air + herodata.getAir ();
					if (gameManager.playData.air > 1000) {
						gameManager.playData.air = 1000;
					}
				}

				//空腹度の処理
				bool damage = gameManager.playData.setHungry ();
				// setHungry reports whether hunger hurts this turn. The damage is a tenth of max
				// HP, varied by about 10%: max HP 250 gives 25, randomised to roughly 22 to 27.
				if (damage) {
					int hungerdamage = herodata.getMaxHp () / 10;
					hungerdamage = (int)UnityEngine.Random.Range (hungerdamage * 0.9f, hungerdamage * 1.1f);
					herodata.setHp (herodata.getHp () - hungerdamage);
				}

				// HP at or below zero, or air under 1, ends the run here. The hero object's
				// removal starts, the player UI is destroyed, the game-over UI appears and the
				// death penalty is applied before upkeep stops.
				if (herodata.getHp () <= 0 || gameManager.playData.air < 1) {
					if (isherodown == false) {
						isherodown = true;
						showHeroStatus ();
						StartCoroutine (gameManager.playData.getHeroData ().getLink3DObj ().GetComponent<ObjControler> ().delCharObj ());
						GameObject playerUI = GameObject.Find ("UIPlayer(Clone)");
						if (playerUI) {
							Destroy (playerUI);
						}
						Instantiate (UIGameover);
						setDeathPenalty ();
						yield break;
					}
				}

				// The green hunger comment appears only when food equals 208 exactly. Below 10 the
				// red warning is requested every turn, but setcomment drops a request while
				// another comment is still showing.
				if (gameManager.playData.getFood () == 208) {
					setcomment ("HUNGRY1",0);
				} else if (gameManager.playData.getFood () < 10) {
					setcomment ("HUNGRY2",1);
				}

				//ランタン
				if (gameManager.playData.lamp > 0) {
					gameManager.playData.lamp--;
				}
				if (gameManager.playData.lamp < 1) {
					setDarkness ();
					ItemData hasitem = null;
					for (int i=0; i<gameManager.playData.bagitemdata.Count; i++) {
						if( gameManager.playData.bagitemdata[i].getItemID()
							== "EVENT-LAMP1"){
							hasitem = gameManager.playData.bagitemdata[i];
							break;
						}
					}
					if (hasitem != null) {
						ItemData newitem = dataManager.findItemDB("EVENT-LAMP0");
						newitem.init (1, 1);
						gameManager.playData.addBagItemData(newitem, true);
						gameManager.playData.deleteItemData(hasitem);
					}
				}
			}
		}


		//能力処理
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			CharData chardata = gameManager.playData.activechardata [i];
			chardata.ischangemove = false;

			//被ダメー時回復処理修正
			if (chardata.getIsDamage ()) {
				chardata.recoveryStatus ();
			}
				
			//スマートハイドスニーキング処理
			if (chardata.getIsAction () == true) {
				if (chardata.getStatusLevel ("HIDING") > 0 && chardata.hidingturn == 0) {
					if (UnityEngine.Random.Range (0, 100) > chardata.getAbilityStealth ()) {
						chardata.status.Remove ("HIDING");
					}
				}
				if (chardata.hidingturn > 0) {
					chardata.hidingturn--;
				}
			}

			// Clears the commands that input or AI set for this turn, so actionChar and movement
			// do nothing until new ones are set.
			chardata.setAdvance (0);
			chardata.setMeleeAction (0);
			chardata.setIndirectAction (0);
			chardata.setUseSkill (null);
			chardata.setIsStatuschange (false);
			chardata.setIsAttacked (false);
			chardata.setBeforeDamage (0);
			chardata.ismoved = false;

			//ステータスエフェクト削除
			if (isloadmap) {
				GameObject[] statuseffects = GameObject.FindGameObjectsWithTag ("StatusEffect");
				foreach (GameObject statuseffect in statuseffects) {
					if (statuseffect != null) {
						Destroy (statuseffect.gameObject);
					}
				}
			}

			//ステータス・継続ダメージ処理
			if (isloadmap == false && gameManager.playData.stoptime == 0) {
				
				chardata.progressStatus ();

				if (dungeondata.turn == 1) {
					// Poison level p deals Random.Range(10p + p², 15p + p²), with the upper bound
					// excluded. Level 2 gives 24 to 33. Damage is capped at HP minus 1, so poison
					// alone leaves a character at 1 HP or more.
					int poisondamage = 0;
					int poisoned = chardata.getStatusLevel ("POISON");
					if (poisoned > 0) {
						int basedamage = 10 * poisoned + poisoned * poisoned;
						int maxdamage = 15 * poisoned + poisoned * poisoned;
						poisondamage = UnityEngine.Random.Range (basedamage, maxdamage);
					}
					if (poisondamage > chardata.getHp ()) {
						poisondamage = chardata.getHp () - 1;
					}
					if (poisondamage > 0) {
						chardata.setHp (chardata.getHp () - poisondamage);
					}

					if (chardata.getHp () > 0) {
						int hprecoveryN = 0;
						int sprecoveryN = 0;
						// Natural recovery needs a character neither damaged nor poisoned this
						// turn. HP gains MaxHP × (camping% + 1%) rounded up: 200 max HP with
						// camping 4 gives 10. SP recovers MaxSP × (5% + 5% per ABILITY-FOCUS
						// level) only when spturn has reached zero, and spturn then becomes 10, so
						// SP recovery comes every 11th turn.
						if (chardata.getIsDamage () == false && chardata.getStatusLevel ("POISON") == 0) {
							hprecoveryN = Mathf.CeilToInt (chardata.getMaxHp () * (chardata.getAbilityCamping () * 0.01f + 0.01f));
							if (chardata.spturn > 0) {
								chardata.spturn--;
							} else {
								sprecoveryN = sprecoveryN + (int)(chardata.getMaxSp () * (0.05f + chardata.getAbilityLevel ("ABILITY-FOCUS") * 0.05f));
								chardata.spturn = chardata.spturn + 10;
							}
						}
						// Regeneration adds getInt(-1, null), varied by about 10%, on top of the
						// above. It applies even to a character that was damaged or poisoned.
						if (chardata.getStatusLevel ("REGENERATION") > 0) {
							int value = chardata.getInt (-1, null);
							hprecoveryN = hprecoveryN + (int)UnityEngine.Random.Range (value * 0.9f, value * 1.1f);
						}
						chardata.setHp (chardata.getHp () + hprecoveryN);
						chardata.setSp (chardata.getSp () + sprecoveryN);
					}
				}

			}

			chardata.setIsDamage (false);

			// Once Cube0 has lost at least 300 HP, it plays two shakes and a float, about 17
			// seconds scaled by getWaitTime. The coroutine yields here, pausing the rest of upkeep
			// meanwhile.
			if (chardata.getID () == "Cube0" && chardata.getMaxHp() - chardata.getHp() >= 300) {
				GameObject cube0obj = GameObject.Find ("Cube0(Clone)");
				soundManager.playSE ("cubestart");
				cube0obj.GetComponent<Animator> ().Play ("CubeShake0");
				yield return new WaitForSeconds (gameManager.getWaitTime (3f));
				soundManager.playSE ("cubestart");
				cube0obj.GetComponent<Animator> ().Play ("CubeShake1");
				yield return new WaitForSeconds (gameManager.getWaitTime (3f));
				soundManager.playSE ("cubefloat");
				cube0obj.GetComponent <Animator> ().Play ("CubeFloat");
				yield return new WaitForSeconds (gameManager.getWaitTime (11f));
			}

			// Cube0 under the 300 HP-loss threshold is kept from transforming. Every other Cube id
			// qualifies.
			bool iscube0change = true;
			if (chardata.getID () == "Cube0" && chardata.getMaxHp () - chardata.getHp() < 300) {
				iscube0change = false;
			}

			//Cube変身処理
			if (isloadmap == false && chardata.getID ().IndexOf ("Cube") > -1 && iscube0change) {
				if (chardata.turn == 0) {
					chardata.turn = 6;
					soundManager.playBGM ("Boss2");
					GameObject body = chardata.getLink3DObj ().transform.Find ("Action/Float/Body").gameObject;
					foreach (Transform child in body.transform) {
						Destroy (child.gameObject);
					}
					int randnum = UnityEngine.Random.Range (1, 8);
					CharData newchardata = dataManager.findCharDB ("Cube" + randnum);
					newchardata.init (-1, -1, 0, chardata.getLevel ());
					if (newchardata != null) {
						chardata.id = newchardata.id;
						chardata.name = newchardata.name;
						chardata.objfile = newchardata.objfile;
						chardata.capa1 = newchardata.capa1;
						chardata.capa2 = newchardata.capa2;
						chardata.resist1 = newchardata.resist1;
						chardata.resist2 = newchardata.resist2;
						chardata.isfloat = newchardata.isfloat;
						chardata.isdrain = newchardata.isdrain;
						chardata.weapon1 = newchardata.weapon1;
						chardata.weapon2 = newchardata.weapon2;
						chardata.armor = newchardata.armor;
						chardata.skill = newchardata.skill;
						chardata.search = newchardata.search;
						chardata.move1 = newchardata.move1;
						chardata.move2 = newchardata.move2;
						chardata.attack = newchardata.attack;
						chardata.child = newchardata.child;
						chardata.skillCT = new Dictionary<string, int> ();

						GameObject newobj = Instantiate (Resources.Load<GameObject> ("Prefab/Char/" + newchardata.objfile));
						newobj.transform.SetParent (body.transform);
						newobj.transform.localPosition = new Vector3 (0f, 0f, 0f);
						newobj.transform.localScale = new Vector3 (1f, 1f, 1f);
						chardata.getLink3DObj ().GetComponent<ObjControler> ().setFloatmode (true);
					}
				} else {
					chardata.turn--;
				}
			}

		}

		// isAction is cleared only after the loop above, because the hiding check needed this
		// turn's value.
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			CharData chardata = gameManager.playData.activechardata [i];
			chardata.setIsAction (false);
		}
		attackcharnum = 0;
		killedcharnum = 0;
		// Each turn uses up one turn of stopped time, clamped at zero.
		gameManager.playData.stoptime--;
		if (gameManager.playData.stoptime < 0) {
			gameManager.playData.stoptime = 0;
		}

		showHeroStatus ();

		//自動セーブ
		gameManager.saveAuto();

		//ダンジョン脱出処理
		string checkmapstatus = getMapStatus (gameManager.playData.getHeroData ().getLocationX (), gameManager.playData.getHeroData ().getLocationY ());
		if (checkmapstatus == "B" || checkmapstatus == "O" || (checkmapstatus == "F" && gameManager.playData.getHeroData ().isFloat () == false)) {
			GameObject ui = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			ui.GetComponent<UIDialog> ().init (
				"OKONLY", string.Empty,
				dataManager.findLocalText ("errorreturnhome"), this.gameObject, "returnhome",string.Empty, null, true
			);
			yield break;
		}

		//眠る処理
		if (gameManager.playData.getHeroData ().getStatusLevel ("SWOON") > 0 || gameManager.playData.getHeroData ().getStatusLevel ("SLEEP") > 0 || gameManager.playData.getHeroData ().getStatusLevel ("CONFUSION") > 0 || gameManager.playData.getHeroData ().getStatusLevel ("CHARM") > 0) {
			isturn = true;
			startTurn ();
		} else {
			isturn = false;
		}

	}
		
	/// <summary>
	/// ダンジョン脱出
	/// </summary>
	public void returnhome(){

		//----データのリセット
		gameManager.playData.getHeroData ().resetStatus ("CLEAR");
		// Sends the hero back to the start dungeon. Statuses are cleared, HP is raised to at least
		// 1, and mapID is emptied so loadMapData treats the next visit as new. Only the hero is
		// kept, and the item grid is rebuilt. The scene is rebuilt later: the curtain receives
		// this object and the name actionhome, whose only caller here is that string, and
		// actionhome runs moveDungeon(true).
		if (gameManager.playData.getHeroData ().getHp () < 1) {
			gameManager.playData.getHeroData ().setHp (1);
		}
		gameManager.playData.dungeonID = gameManager.start_dungeon;
		gameManager.playData.mapID = string.Empty;
		gameManager.playData.getHeroData ().setDirect (gameManager.start_direct);
		DungeonData startdungeondata = dataManager.findDungeonDB (gameManager.start_dungeon);
		gameManager.playData.getHeroData ().setLocationX (startdungeondata.posx);
		gameManager.playData.getHeroData ().setLocationY (startdungeondata.posy);
		CharData herochar = gameManager.playData.activechardata [0];
		gameManager.playData.activechardata = new List<CharData> ();
		gameManager.playData.activechardata.Add (herochar);
		gameManager.playData.matrixItemObj = new ItemData[gameManager.map_size][];
		for (int i=0; i<gameManager.map_size; i++) {
			gameManager.playData.matrixItemObj [i] = new ItemData[gameManager.map_size];
		}

		//----移動演出
		GameObject curtain = Instantiate (Resources.Load<GameObject> ("Prefab/System/Curtain"));
		curtain.GetComponent<curtainManager> ().init (this.gameObject, "actionhome", "Loading ...", Color.black,1f);
	}
	private void actionhome(){
		moveDungeon(true);
	}

	public void startTurn(){
		StartCoroutine (startMove ());
	}

	/// <summary>
	/// One full turn. The hero acts first, then the AI plans, everyone moves, tile events run, the
	/// AI plans again for those who did not move, and each other character acts in list order. The
	/// turn ends with death or level-up checks and cooldown ticks, and upkeep follows. Each phase
	/// waits on the counters the previous one raised, so the next phase never reads positions or HP
	/// mid-change.
	/// </summary>
	private IEnumerator startMove(){
		//何か一つでも攻撃したら待つフラグ
		isreturn = false;
		trapeffect = new EffectData ();
		// Only index 0, the hero, acts in this first loop, so the hero's attacks resolve against
		// the positions left by the previous turn.
		for (int i = 0; i < 1; i++) {
			gameManager.playData.activechardata [i].initEffectdata ();
			actionChar (gameManager.playData.activechardata [i]);
			while (attackcharnum > 0) {
				yield return null;
			}
			EffectData effectdata = gameManager.playData.activechardata [i].getEffectdata ();

			// effectChar2 is started without waiting for it. The fixed effectwaittime delay below
			// covers it when there were hits, and killChar runs afterwards so deaths follow the
			// damage display.
			StartCoroutine(
				effectChar2(gameManager.playData.activechardata [i].getEffectdata())
			);
			if (effectdata != null && effectdata.numdatas.Count > 0) {
				yield return new WaitForSeconds (gameManager.getWaitTime (gameManager.effectwaittime));
			}
			killChar ();
			while (killedcharnum > 0) {
				yield return null;
			}
		}

		//マップ処理
		if (isreturn) {
			soundManager.playSE ("jump");
			gameManager.playData.getHeroData ().getLink3DObj ().GetComponent<ObjControler> ().jump ();
			yield return new WaitForSeconds (gameManager.getWaitTime (0.5f));
			returnhome ();
			yield break;
		}

		//AIの処理
		for (int i = 1; i < gameManager.playData.activechardata.Count; i++) {
			if (gameManager.playData.activechardata [i].getIsActive () && gameManager.playData.activechardata[i].isboot && gameManager.playData.stoptime == 0) {
				GetComponent<thinkingManager>().startThinking (gameManager.playData.activechardata[i],0);
			}
		}

		//主人公と仲間の移動処理
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			CharData chardata = gameManager.playData.activechardata [i];
			if (chardata.getIsActive () && chardata.getAdvance () > 0) {
				chardata.setIsAction (true);
				chardata.ismoved = true;
				chardata.getLink3DObj ().GetComponent <ObjControler> ().moveChar (chardata.getDirect ());
			}
		}
		while (movingcharnum > 0) {
			yield return null;
		}

		//マップ処理
		gameManager.mainManager.GetComponent <eventManager>().setMoveFinish ();
		while (flagevent == 1) {
			yield return null;
		}
		if (flagevent == -1) {
			flagevent = 0;
			yield break;
		}

		//Another AIの処理
		for (int i = 1; i < gameManager.playData.activechardata.Count; i++) {
			if (gameManager.playData.activechardata [i].getIsActive () && gameManager.playData.activechardata [i].isboot && gameManager.playData.activechardata [i].ismoved == false && gameManager.playData.stoptime == 0) {
				GetComponent<thinkingManager>().startThinking (gameManager.playData.activechardata[i],1);
			}
		}

		//敵キャラ攻撃
		for (int i = 1; i < gameManager.playData.activechardata.Count; i++) {

			if (gameManager.playData.activechardata [i].isboot == false) {
				gameManager.playData.activechardata [i].isboot = true;
			}

			if (gameManager.playData.activechardata [i].getIsActive()) {
				//処理内容
				CharData commandchar=gameManager.playData.activechardata[i];
				gameManager.playData.activechardata [i].initEffectdata ();
				actionChar (commandchar);
				while (attackcharnum > 0) {
					yield return null;
				}
				EffectData effectdata = gameManager.playData.activechardata [i].getEffectdata ();

				StartCoroutine(
					effectChar2(gameManager.playData.activechardata [i].getEffectdata())
				);
				if (effectdata != null && effectdata.numdatas.Count > 0) {
					yield return new WaitForSeconds (gameManager.getWaitTime (gameManager.effectwaittime));
				}
				killChar ();
				while (killedcharnum > 0) {
					yield return null;
				}
			}
		}

		// The hero's death is checked after all actions. A revival ability stands the hero up with
		// HP equal to its value; otherwise the game ends. The level-up check runs only when that
		// death check does not trigger and a next level exists, meaning next exp is not -1.
		if (gameManager.playData.getHeroData ().getHp () <= 0 && isherodown == false) {
			int revival = gameManager.playData.getHeroData ().getAbiiltyRevival ();
			if (revival > 0) {
				yield return new WaitForSeconds (gameManager.getWaitTime (1f));
				soundManager.playSE ("recovery");
				gameManager.playData.getHeroData ().getLink3DObj ().GetComponent<ObjControler> ().standupCharObj ();
				gameManager.playData.getHeroData ().setHp(revival);
			} else {
				isherodown = true;
				yield return new WaitForSeconds (gameManager.getWaitTime (0.5f));
				GameObject playerUI = GameObject.Find ("UIPlayer(Clone)");
				if (playerUI) {
					Destroy (playerUI);
				}
				Instantiate (UIGameover);
				setDeathPenalty ();
				yield break;
			}
		} else if (gameManager.playData.getHeroData ().getExp () >= gameManager.playData.getHeroData ().getNextExp () && gameManager.playData.getHeroData ().getNextExp () != -1) {
			Instantiate (UILevelup);
			GameObject.Find ("UIPlayer(Clone)").GetComponent<UIPlayer> ().releaseButton ();
		}

		//CT経過
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			gameManager.playData.activechardata [i].progressCT (0);
		}

		//ボタンの情報を更新
		GameObject playerui = GameObject.Find ("UIPlayer(Clone)");
		if (GameObject.Find ("UIPlayer(Clone)")) {
			playerui.GetComponent<UIPlayer> ().showButtonCT ();
		}

		// Hands over to upkeep with hunger processing on. Upkeep may itself start the next turn.
		StartCoroutine(resetAction (false,true));
	}

	/// <summary>
	/// Plays the hits stored in trapeffect, waits one scaled second if there were any, removes the
	/// dead and checks the hero's death. It then runs upkeep without the hunger step.
	/// </summary>
	public IEnumerator startTrap(){
		if (trapeffect != null) {
			StartCoroutine (
				effectChar2 (trapeffect)
			);
		}
		if (trapeffect != null && trapeffect.numdatas.Count > 0) {
			yield return new WaitForSeconds (gameManager.getWaitTime (1f));
		}
		killChar ();
		while (killedcharnum > 0) {
			yield return new WaitForEndOfFrame ();
		}
		showHeroStatus ();
		if (gameManager.playData.getHeroData ().getHp () <= 0 && isherodown == false) {
			isherodown = true;
			yield return new WaitForSeconds (gameManager.getWaitTime (0.5f));
			GameObject playerUI = GameObject.Find ("UIPlayer(Clone)");
			if (playerUI) {
				Destroy (playerUI);
			}
			Instantiate (UIGameover);
			setDeathPenalty ();
			yield break;
		}
		StartCoroutine(resetAction (false,false));
	}

	/// <summary>
	/// Runs whichever of the melee, indirect and skill commands the character holds, so one call
	/// can use all three. Melee and indirect attacks require the character to still be active; a
	/// skill does not. Only the skill path raises attackcharnum here.
	/// </summary>
	private void actionChar(CharData commandchar){
		
		GetComponent<battleManager> ().normalattack = false;

		//近接攻撃
		if (commandchar.getIsActive() && commandchar.getMeleeAction () > 0) {
			commandchar.setIsAction (true);
			GetComponent<battleManager> ().attackMelee (commandchar);
		}

		//遠隔攻撃
		if (commandchar.getIsActive() && commandchar.getIndirectAction () > 0) {
			commandchar.setIsAction (true);
			GetComponent<battleManager> ().attackIndirect (commandchar);
		}
		//スキル攻撃
		if (commandchar.getUseSkill() != null) {
			commandchar.setIsAction (true);
			attackcharnum++;
			GetComponent<battleManager>().useSkill(commandchar);
		}
	}
	/// <summary>
	/// Spreads hit displays evenly over effectwaittime, one slot per group in numdatas. With
	/// effectwaittime 1.2 and three groups, groups start 0.4 seconds apart before getWaitTime
	/// scaling. Each target's object is reactivated before its damage is shown.
	/// </summary>
	private IEnumerator effectChar2(EffectData effectdata){
		//同時発生処理
		float waitsec = gameManager.effectwaittime / effectdata.numdatas.Count;
		for (int i = 0; i < effectdata.numdatas.Count; i++) {
			for (int j = 0; j < effectdata.numdatas [i].showdatas.Count; j++) {
				CharData chardata = effectdata.numdatas [i].showdatas [j].chardata;
				chardata.getLink3DObj ().SetActive (true);
				chardata.getLink3DObj ().GetComponent<ObjControler> ().showDamage2 (
					i, effectdata.numdatas.Count,
					effectdata.numdatas [i].showdatas [j].damage, effectdata.numdatas [i].showdatas [j].weakpoint,
					effectdata.numdatas [i].showdatas [j].fromdirect,
					effectdata.numdatas [i].showdatas [j].hitimage1, effectdata.numdatas [i].showdatas [j].hitimage2,
					effectdata.numdatas [i].showdatas [j].criticalimage,
					effectdata.numdatas [i].showdatas [j].hitsound,
					effectdata.numdatas [i].showdatas [j].criticalandmiss
				);
			}

			yield return new WaitForSeconds (gameManager.getWaitTime (waitsec));
		}
		effectdata = null;
		showHeroStatus ();
	}
	/// <summary>
	/// Handles characters at 0 HP or less. The hero is never removed here; their death routine
	/// starts unless isherodown is already set. Each other dead character raises killedcharnum, may
	/// pay rewards and leave a drop, has its grid footprint cleared, and leaves the team if it is a
	/// robot or pet. Removal from activechardata waits until after the scan so the loop's indices
	/// stay valid.
	/// </summary>
	private void killChar(){

		//キャラのHP0判定とオブジェクトの削除
		List<CharData> delchardata = new List<CharData> ();
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			CharData chardata = gameManager.playData.activechardata [i];
			if (chardata.getHp () <= 0) {

				//主人公
				if (i == 0) {
					if (isherodown == false) {
						StartCoroutine (gameManager.playData.getHeroData ().getLink3DObj ().GetComponent<ObjControler> ().delCharObj ());
					}
					continue;
				}

				//キャラ
				killedcharnum++;
				// Enemies (team -1) pass their exp to setExp and add their gold and gem to the
				// totals. If the hero has no next level (next exp -1), exp is then set to 0. The
				// hero also heals by their raising ability.
				if (chardata.getTeamNo () == -1) {
					CharData herodata = gameManager.playData.getHeroData ();
					herodata.setExp (chardata.getExp ());
					if (herodata.getNextExp () == -1) {
						herodata.setExp (0);
					}
					gameManager.playData.gold = gameManager.playData.gold + chardata.getGold ();
					gameManager.playData.gem = gameManager.playData.gem + chardata.gem;
					herodata.setHp (herodata.getHp () + herodata.getAbilityRaising ());
				}

				//ドロップアイテムの処理
				ItemData dropitem = dataManager.getDropItem ();
				if (dropitem != null && dropitem.dropobj != string.Empty) {
					int locationx = chardata.getLocationX ();
					int locationy = chardata.getLocationY ();
					bool isdropped = false;
					if (getMapStatus (locationx, locationy) == "R") {
						if (getMapChar (locationx, locationy) == chardata || getMapChar (locationx, locationy) == null) {
							if (getMapEvent (locationx, locationy, -1, 0, -1) == null && gameManager.playData.matrixItemObj [locationx] [locationy] == null) {
								gameManager.playData.matrixItemObj [locationx] [locationy] = dropitem;
								isdropped = true;
							}
						}
					}
					for (int j = locationx - 1; j < locationx + 2 && !isdropped; j++) {
						for (int k = locationy - 1; k < locationy + 2; k++) {
							if (getMapStatus (j, k) == "R") {
								if (getMapChar (j, k) == chardata || getMapChar (j, k) == null) {
									if (getMapEvent (j, k, -1, 0, -1) == null && gameManager.playData.matrixItemObj [j] [k] == null) {
										locationx = j;
										locationy = k;
										gameManager.playData.matrixItemObj [locationx] [locationy] = dropitem;
										isdropped = true;
										break;
									}
								}
							}
						}
					}
					if (!isdropped) {
						Debug.Log ("ドロップする場所がない！");
					}
					if (isdropped) {
						Debug.Log (dropitem.getName () + "を" + locationx + "の" + locationy + "にドロップ");
						GameObject eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + dropitem.dropobj));
						eventobj.name = "DROPITEM(" + locationx + locationy + ")";
						Vector3 pos = eventobj.transform.position;
						pos.x = locationx * gameManager.block_size;
						pos.z = locationy * gameManager.block_size;
						eventobj.transform.position = pos;
					}
				}

				//ロボット・ペットロスト
				StartCoroutine (chardata.getLink3DObj ().GetComponent<ObjControler> ().delCharObj ());
				// Clears the footprint with the same x+n, y-m layout used for placement.
				for (int blockx = 0; blockx < chardata.block; blockx++) {
					for (int blocky = 0; blocky < chardata.block; blocky++) {
						matrixCharObj [chardata.getLocationX () + blockx, chardata.getLocationY () - blocky] = null;
					}
				}
				delchardata.Add (chardata);
				// A lost robot or pet is removed from teamchardata by matching no, so it does not
				// return on the next entry.
				if (chardata.getType () == "ROBOT" || chardata.getType () == "PET") {
					for (int j = 0; j < gameManager.playData.teamchardata.Count; j++) {
						if (gameManager.playData.teamchardata [j].no == chardata.no) {
							gameManager.playData.teamchardata.RemoveAt (j);
						}
					}
				}
			}
		}
		for (int i = 0; i < delchardata.Count; i++) {
			gameManager.playData.activechardata.Remove (delchardata [i]);
		}

	}

	/// <summary>
	/// Tears down the current scene and rebuilds it for playData.dungeonID through
	/// startDungeon(false). isresetchar keeps only the hero in activechardata. Objects tagged Wall,
	/// Char and UI are destroyed, per-map events, chests and the item grid are cleared, and weather
	/// and marking are reset. At this point dungeondata still holds the dungeon being left, which
	/// decides the team and status handling below.
	/// </summary>
	public void moveDungeon(bool isresetchar){
		gameManager.playData.spawnturn = 0;
		if (isresetchar) {
			CharData herochar = gameManager.playData.activechardata [0];
			gameManager.playData.activechardata = new List<CharData> ();
			gameManager.playData.activechardata.Add (herochar);
		}

		GameObject[] wallobjs = GameObject.FindGameObjectsWithTag("Wall");
		foreach(GameObject value in wallobjs){
			if(value != null) {
				Destroy(value);
			}
		}

		GameObject[] charobjs = GameObject.FindGameObjectsWithTag("Char");
		foreach(GameObject value in charobjs){
			if(value != null) {
				Destroy(value);
			}
		}

		gameManager.playData.nextevent = new List<EventData> ();
		gameManager.playData.chestevent = new List<EventData> ();
		gameManager.playData.chestdata = new List<ChestData> ();
		gameManager.playData.weather = 0;

		gameManager.playData.matrixItemObj = new ItemData[gameManager.map_size][];
		for (int i=0; i<gameManager.map_size; i++) {
			gameManager.playData.matrixItemObj [i] = new ItemData[gameManager.map_size];
		}

		GameObject[] uiobjs = GameObject.FindGameObjectsWithTag("UI");
		foreach(GameObject value in uiobjs){
			if(value != null) {
				Destroy(value);
			}
		}

		gameManager.playData.markingno = -1;

		// Team members carried over: pets in every case, and robots only when the dungeon being
		// left is not Town1. Members of any other type are dropped.
		List<CharData> teamcarddata = new List<CharData> ();
		for (int i = 0; i < gameManager.playData.teamchardata.Count; i++) {
			if (gameManager.playData.teamchardata [i].getType () == "ROBOT" && dungeondata.id != "Town1") {
				teamcarddata.Add (gameManager.playData.teamchardata [i]);
			}
			if (gameManager.playData.teamchardata [i].getType () == "PET") {
				teamcarddata.Add (gameManager.playData.teamchardata [i]);
			}
		}
		gameManager.playData.teamchardata = teamcarddata;

		// Leaving Town1 wipes the hero's statuses and clears fromdirect.
		if (dungeondata.id == "Town1") {
			gameManager.playData.getHeroData ().status = new Dictionary<string, StatusData> ();
			gameManager.playData.fromdirect = -1;
		}

		this.startDungeon(false);
	}

	/// <summary>
	/// Chooses the layout, fills mapdata, and on a fresh visit generates the hero position, stairs,
	/// peddler and chests. It reads and writes shared play data, so events and items found here
	/// persist across reloads of the same mapID.
	/// </summary>
	public void loadMapData(){
		Dictionary<string,string[]> allmapdata = new Dictionary<string, string[]> ();
		allmapdata = JsonMapper.ToObject<Dictionary<string,string[]>> (dataManager.getTextResources ("MapData"));
		if (dungeondata == null) {
			Debug.LogWarning ("DungeonID:" + gameManager.playData.dungeonID + "ダンジョンIDなし");
		}

		bool isnewmapid = false;
		bool isnewenevt = false;

		// An empty mapID marks a fresh visit. With maprandom 1, a layout is picked at random among
		// the keys containing dungeondata.map; otherwise the key is map itself. A saved mapID is
		// reused, so resuming restores the same layout.
		if (gameManager.playData.mapID == string.Empty) {
			isnewmapid = true;
			if (dungeondata.maprandom == 1) {
				isnewenevt = true;
				List<string> mapkey = new List<string> ();
				foreach (string key in allmapdata.Keys) {
					if (key.IndexOf (dungeondata.map) > -1) {
						mapkey.Add (key);
					}
				}
				gameManager.playData.mapID = mapkey [UnityEngine.Random.Range (0, mapkey.Count)];
			} else {
				gameManager.playData.mapID = dungeondata.map;
			}
		}
		string mapid = gameManager.playData.mapID;
		string[] alldata;
		string[] from = null;
		// An unknown map id falls back to the start dungeon and the Town1 layout, moves the hero
		// to the start position and tells the player with a dialog.
		if (allmapdata.TryGetValue (mapid, out from)) {
			alldata = from;
		} else {
			Debug.LogWarning (mapid + " マップIDなし");
			gameManager.playData.dungeonID = gameManager.start_dungeon;
			CharData chardata = gameManager.playData.getHeroData ();
			DungeonData startdung = dataManager.findDungeonDB (gameManager.playData.dungeonID);
			chardata.setLocationX (startdung.posx);
			chardata.setLocationY (startdung.posy);
			chardata.setDirect (gameManager.start_direct);
			dungeondata = dataManager.findDungeonDB (gameManager.playData.dungeonID);

			gameManager.playData.mapID = "Town1";
			alldata = allmapdata ["Town1"];
			GameObject dialogobj = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialogobj.GetComponent<UIDialog> ().init (
				"OKONLY", string.Empty,
				dataManager.findLocalText ("dungeondebug"),
				null, string.Empty, string.Empty, null, true
			);
		}

		//load map data
		mapdata = new string[gameManager.map_size, gameManager.map_size];
		int step = 0;
		for (int i = 0; i < gameManager.map_size; i++) {
			for (int j = 0; j < gameManager.map_size; j++) {
				mapdata [j, i] = alldata [step];
				step++;
			}
		}

		//配置情報の削除
		if (isnewenevt) {
			gameManager.playData.matrixItemObj = new ItemData[gameManager.map_size][];
			for (int i=0; i<gameManager.map_size; i++) {
				gameManager.playData.matrixItemObj [i] = new ItemData[gameManager.map_size];
			}

			//プレイヤーの設定
			Vector2 playerpos = setCharPosition (gameManager.playData.getHeroData (),false);
			gameManager.playData.getHeroData ().setLocationX ((int)playerpos.x);
			gameManager.playData.getHeroData ().setLocationY ((int)playerpos.y);

			//下り階段の生成
			if (dungeondata.goal == 1) {
				Vector2 goalpos = setGoalPosition ();
				Debug.Log ("下り階段:" + goalpos.x + "," + goalpos.y + " 主人公:" + gameManager.playData.getHeroData ().getLocationX () + "," + gameManager.playData.getHeroData ().getLocationY ());
				EventData tmp = dataManager.findEventDB ("NEXT-FLOOR");
				tmp.dungeonid = gameManager.playData.dungeonID;
				tmp.x = (int)goalpos.x;
				tmp.y = (int)goalpos.y;

				//次のダンジョンをデータに格納
				if (dungeondata.next == string.Empty) {
					dungeondata.next = "Town1";
				}
				DungeonData nextdungeondata = dataManager.findDungeonDB (dungeondata.next);
				tmp.t_dungeon = dungeondata.next;
				tmp.t_x = nextdungeondata.posx;
				tmp.t_y = nextdungeondata.posy;

				gameManager.playData.nextevent.Add (tmp);
			} else {
				gameManager.playData.nextevent = new List<EventData> ();
			}
		}

		//宝箱・商人配置
		if(isnewmapid){

			//商人情報
			gameManager.playData.peddlerevent = null;
			gameManager.playData.peddleritemdata = new List<ItemData> ();
			gameManager.playData.maxexchange = 0;
			// A peddler appears in dungeons with peddler above 0 at a 1 in 20 chance, or on every
			// fresh visit while gameManager.peddler is set.
			if (dungeondata.peddler > 0 && (gameManager.peddler || UnityEngine.Random.Range (0, 20) == 0)) {
				int stepx = 0;
				int matrixx = -1;
				int matrixy = -1;
				// Up to 100 random tries for a centre tile whose whole 3x3 area is ground free of
				// events and characters.
				do {
					int rndx = UnityEngine.Random.Range (0, gameManager.map_size);
					int rndy = UnityEngine.Random.Range (0, gameManager.map_size);
					bool isok = true;
					for (int lumpx = -1; lumpx < 2; lumpx++) {
						for (int lumpy = -1; lumpy < 2; lumpy++) {
							int pointx = rndx + lumpx;
							int pointy = rndy + lumpy;
							if (
								getMapStatus (pointx, pointy) != "R" ||
								getMapEvent (pointx, pointy, -1, 0, -1) != null ||
								getMapChar (pointx, pointy) != null
							) {
								isok = false;
							}
						}
					}
					if (isok) {
						matrixx = rndx;
						matrixy = rndy;
					}
					stepx++;
					if (matrixx != -1 && matrixy != -1) {
						break;
					}
				} while (stepx < 100);
				if (matrixx > -1 && matrixy > 0) {
					//配置情報
					EventData tmp = dataManager.findEventDB ("PEDDLER0");
					tmp.x = matrixx;
					tmp.y = matrixy;
					gameManager.playData.peddlerevent = tmp;

					//商品情報
					gameManager.playData.peddleritemdata = dataManager.getShopRondom (dungeondata);
				}
			}
				
			//宝箱情報
			gameManager.playData.chestevent = new List<EventData> ();
			gameManager.playData.chestdata = new List<ChestData> ();
			// The chest count is chestmin to chestmax inclusive, because the integer Random.Range
			// excludes its upper bound.
			int maxchest = UnityEngine.Random.Range (dungeondata.chestmin, dungeondata.chestmax + 1);
			int chestno = 0;
			for (int z = 0; z < maxchest; z++) {
				ChestData tmpchest = new ChestData ();

				//動く宝箱の有無
				bool ismovechest = false;
				EventData chestevent = null;
				// Only the first chest can become a moving chest, at a 1 in 3 chance, unless
				// gameManager.moviechest forces every chest to move.
				if ((z == 0 && UnityEngine.Random.Range (0, 3) == 0) || gameManager.moviechest) {
					ismovechest = true;
					chestevent = dataManager.findEventDB ("CHEST-MOVIE");
				} else {
					chestevent = dataManager.findEventDB ("CHEST-RANDOM");
				}

				//配置場所
				int stepx = 0;
				int matrixx = -1;
				int matrixy = -1;
				// Uses the same 3x3 clearance search as the peddler. Chests already added count as
				// events through getMapEvent, so chest centres end up at least two tiles apart.
				do {
					int rndx = UnityEngine.Random.Range (0, gameManager.map_size);
					int rndy = UnityEngine.Random.Range (0, gameManager.map_size);
					bool isok = true;
					for (int lumpx = -1; lumpx < 2; lumpx++) {
						for (int lumpy = -1; lumpy < 2; lumpy++) {
							int pointx = rndx + lumpx;
							int pointy = rndy + lumpy;
							if (
								getMapStatus (pointx, pointy) != "R" ||
								getMapEvent (pointx, pointy, -1, 0, -1) != null ||
								getMapChar (pointx, pointy) != null
							) {
								isok = false;
							}
						}
					}
					if (isok) {
						matrixx = rndx;
						matrixy = rndy;
					}
					stepx++;
					if (matrixx != -1 && matrixy != -1) {
						break;
					}
				} while (stepx < 100);
				if (matrixx == -1) {
					Debug.Log ("宝箱配置場所がない");
				} else {
					//配置データ
					tmpchest.x = matrixx;
					tmpchest.y = matrixy;
					chestevent.x = matrixx;
					chestevent.y = matrixy;

					//宝箱データ
					tmpchest.no = chestno;
					chestevent.chestno = chestno;
					chestno++;

					//罠付き宝箱
					if ((z == 0 && UnityEngine.Random.Range (0, 3) == 0 && !ismovechest) || gameManager.locklevel != -1) {
						//宝箱データ
						if (gameManager.locklevel != -1) {
							tmpchest.locklevel =gameManager.locklevel;
						} else {
							tmpchest.locklevel = dungeondata.locklv;
						}
						tmpchest.trap = string.Empty;
						if (gameManager.trap != string.Empty) {
							tmpchest.trap = gameManager.trap;
						} else {
							int trapno = -1;
							// The trap is drawn uniformly from the first traplv + 1 names of the
							// list below, capped at all eleven. With traplv 3 the draw picks among
							// NOTRAP, POISON1, BOM1 and STATUSATTACK. A non-blank gameManager.trap
							// replaces the draw.
							int trapnum = dungeondata.traplv + 1;
							if(trapnum>11){
								trapnum = 11;
							}
							trapno = UnityEngine.Random.Range (0, trapnum);
							if (trapno == 0) {
								tmpchest.trap = "NOTRAP";
							} else if (trapno == 1) {
								tmpchest.trap = "POISON1";
							} else if (trapno == 2) {
								tmpchest.trap = "BOM1";
							} else if (trapno == 3) {
								tmpchest.trap = "STATUSATTACK";
							} else if (trapno == 4) {
								tmpchest.trap = "SPATTACK1";
							} else if (trapno == 5) {
								tmpchest.trap = "TELEPORTER";
							} else if (trapno == 6) {
								tmpchest.trap = "POISON2";
							} else if (trapno == 7) {
								tmpchest.trap = "MIMIC";
							} else if (trapno == 8) {
								tmpchest.trap = "SPATTACK2";
							} else if (trapno == 9) {
								tmpchest.trap = "BOM2";
							} else if (trapno == 10) {
								tmpchest.trap = "POISON3";
							}
						}
						tmpchest.itemdata = dataManager.getChestItem (dungeondata.chestlv, dungeondata.qualitylv, dungeondata.getModifyLevel (), tmpchest.locklevel, true,false);
						chestevent.obj = "Event/Chest0";

					//動く宝箱
					}  else if (ismovechest) {
						tmpchest.itemdata = dataManager.getChestItem (dungeondata.chestlv, dungeondata.qualitylv, dungeondata.getModifyLevel (), dungeondata.locklv, false,false);
					} else {
						tmpchest.locklevel = 0;
						tmpchest.trap = string.Empty;
						tmpchest.itemdata = dataManager.getChestItem (dungeondata.chestlv, dungeondata.qualitylv, dungeondata.getModifyLevel (), tmpchest.locklevel, false,false);
					}

					gameManager.playData.chestdata.Add (tmpchest);
					gameManager.playData.chestevent.Add (chestevent);
				}
			}

		}
			
		//ボス宝箱
		if (dungeondata.boss != string.Empty && gameManager.playData.checkEvent(dataManager.findEventDB(dungeondata.boss))) {
			gameManager.playData.bosschest = new ChestData ();
			EventData chestevent = null;
			chestevent = dataManager.findEventDB ("CHEST-RANDOM");
			gameManager.playData.bosschest.itemdata = dataManager.getChestItem (dungeondata.chestlv, dungeondata.qualitylv, dungeondata.getModifyLevel (), 0, false,true);
			chestevent.obj = "Event/Chest2";
		}

	}
		
	/// <summary>
	/// キャラの初期位置設定
	/// </summary>
	public Vector2 setCharPosition(CharData chardata,bool israndom){
		//位置
		int posx = -1;
		int posy = -1;

		// Returns a tile for chardata's corner cell. That is the dungeon start when israndom is
		// false and both posx and posy are set. Otherwise up to 101 random tries look for a spot
		// whose whole block-by-block footprint (x+n, y-m) is ground free of events and characters.
		// If none is found, the character's current location is returned.
		if (israndom == false) {
			posx = dungeondata.posx;
			posy = dungeondata.posy;
		}
		for (int loopposi = 0;loopposi <=100 && (posx == -1 || posy == -1); loopposi++) {
			bool sw = true;
			int x1 = Random.Range (0, gameManager.map_size);
			int y1 = Random.Range (0, gameManager.map_size);

			int gx1 = x1;
			int gx2 = x1;
			int gy1 = y1;
			int gy2 = y1;

			for (int x = gx1; x <= gx2; x++) {
				for (int y = gy1; y <= gy2; y++) {
					for (int block1 = 0; block1 < chardata.block; block1++) {
						for (int block2 = 0; block2 < chardata.block; block2++) {
							if (
								getMapStatus (x + block1, y - block2) != "R" ||
								getMapEvent (x + block1, y - block2, -1, 0, -1) != null ||
								getMapChar (x + block1, y - block2) != null) {
								sw = false;
								break;
							}
						}
					}
					if (sw == false) {
						break;
					}
				}
				if (sw == false) {
					break;
				}
			}

			if (sw) {
				posx = x1;
				posy = y1;
			} else {
				posx = -1;
				posy = -1;
			}
		}
		if (posx < 0 || posy < 0) {
			Debug.Log ("場所見つからず");
			posx = chardata.getLocationX ();
			posy = chardata.getLocationY ();
		}
		return new Vector2 (posx, posy);
	}
	/// <summary>
	/// ゴールイベントの位置設定
	/// </summary>
	public Vector2 setGoalPosition(){
		// Picks a random ground tile free of events and characters for the stairs, retrying with
		// no try limit until one qualifies.
		int herox = gameManager.playData.getHeroData ().getLocationX ();
		int heroy = gameManager.playData.getHeroData ().getLocationY ();
		//位置
		int posx = -1;
		int posy = -1;
		do {
			int x1 = Random.Range (0, gameManager.map_size);
			int y1 = Random.Range (0, gameManager.map_size);
			if (
				getMapStatus (x1, y1) == "R" && 
				getMapEvent (x1, y1, -1, 0, -1) == null &&
				getMapChar (x1, y1) == null &&
				herox != x1 && heroy != y1)
			{
				posx = x1;
				posy = y1;
			}
		} while( posx == -1 || posy ==-1);
		return new Vector2 (posx, posy);
	}

	public void loadEventData(){
		// Parses the whole EventData resource on each call and keeps only the events for the
		// current dungeon. getMapEvent checks these before the progress, peddler and chest events.
		List<EventData> alldata = new List<EventData> ();
		alldata = JsonMapper.ToObject<List<EventData>> (dataManager.getTextResources ("EventData"));

		//データ格納
		eventdata = new List<EventData> ();
		for (int i = 0; i < alldata.Count; i++) {
			if (alldata [i].dungeonid == gameManager.playData.dungeonID) {
				eventdata.Add (alldata [i]);
			}
		}
	}
	/// <summary>
	/// Tops enemies up toward dungeondata.enemynum; gameManager.noencount turns this off. The boss
	/// is created at bossx/bossy only when none exists, encountBossOk is true and its event still
	/// passes checkEvent. Its facing is 0, 2 or 4, as for ordinary enemies.
	/// </summary>
	public void loadEncountData(bool encountBossOk,bool isspawnturn){
		if (gameManager.noencount) {
			return;
		}
		bool bossexist = false;
		CharData bosschardata = null;
		for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
			if (gameManager.playData.activechardata [i].getType () == "BOSS") {
				bossexist = true;
				bosschardata = gameManager.playData.activechardata [i];
			}
		}

		if (bossexist == false && dungeondata.boss != string.Empty && encountBossOk) {
			EventData bossEvent = dataManager.findEventDB (dungeondata.boss);
			if (bossEvent != null && gameManager.playData.checkEvent(bossEvent)) {
				bossexist = true;
				bosschardata = dataManager.findCharDB (bossEvent.enemy);
				bosschardata.init (dungeondata.bossx, dungeondata.bossy, UnityEngine.Random.Range (0, 3) * 2, dungeondata.getEnemyLevel ());
				bosschardata.setType ("BOSS");
				bosschardata.setLocationX (dungeondata.bossx);
				bosschardata.setLocationY (dungeondata.bossy);
				bosschardata.setDirect (UnityEngine.Random.Range (0, 3) * 2);
				gameManager.playData.activechardata.Add (bosschardata);
				instanceCharObj (bosschardata);
			}
		}

		//ボスが既に存在する、ボスの存在は問わない、もしくは常時エンカウントの場合
		if ((dungeondata.encount == 1 && bossexist) || (dungeondata.encount == 2 && bossexist) || dungeondata.encount == 0 || dungeondata.encount == 3) {
			//敵のリストを格納
			List<string> allenemy = new List<string> ();

			//追加の敵キャラ
			if (bosschardata != null && bosschardata.child != string.Empty) {
				allenemy.Add (bosschardata.child);
			}

			for (int i = 0; i < dungeondata.enemy.Length; i++) {
				if (dungeondata.enemy [i] != string.Empty) {
					allenemy.Add (dungeondata.enemy [i]);
				}
			}

			//可能性のある敵キャラが存在していることと、つよさ設定が入っていることが条件
			if (allenemy.Count > 0) {
				//敵の召喚
				CharData hero = gameManager.playData.getHeroData ();
				// The loop runs once per missing enemy: enemynum minus
				// getActiveCharData(-1).Count. On per-turn calls the spawnturn counter throttles
				// it: at zero one enemy spawns and the counter gains dungeondata.spawnturn; above
				// zero it drops by one and spawning stops. With spawnturn 3 and one enemy missing,
				// the next three calls count down 3 to 0, and the fourth spawns.
				for (int i = dungeondata.enemynum - gameManager.playData.getActiveCharData (-1).Count, j = 0; i > j; j++) {
					//待機時間が0なら召喚、それ以外なら待機時間を減らす
					if (isspawnturn) {
						if (gameManager.playData.spawnturn > 0) {
							gameManager.playData.spawnturn--;
							break;
						} else {
							gameManager.playData.spawnturn += dungeondata.spawnturn;
						}
					}

					CharData enchardata = dataManager.findCharDB (allenemy [UnityEngine.Random.Range (0, allenemy.Count)]);
					bool sw = false;
					int loop = 0;
					// Each enemy gets up to 101 random tries for a ground tile free of events and
					// characters and more than 5 tiles from the hero on at least one axis. If all
					// tries fail, that enemy is skipped.
					do {
						int tx = UnityEngine.Random.Range (0, gameManager.map_size);
						int ty = UnityEngine.Random.Range (0, gameManager.map_size);
						if (getMapStatus (tx, ty) == "R" && getMapEvent (tx, ty, -1, 0, -1) == null && getMapChar (tx, ty) == null) {
							int distancex = Mathf.Abs (tx - hero.getLocationX ());
							int distancey = Mathf.Abs (ty - hero.getLocationY ());	
							if (distancex > 5 || distancey > 5) {
								sw = true;
								enchardata.init (tx, ty, UnityEngine.Random.Range (0, 3) * 2, dungeondata.getEnemyLevel ());
								enchardata.setType ("ENEMY");
								enchardata.setLocationX (tx);
								enchardata.setLocationY (ty);
								enchardata.setDirect (UnityEngine.Random.Range (0, 3) * 2);
								gameManager.playData.activechardata.Add (enchardata);
								instanceCharObj (enchardata);
							}
						}
						loop++;
						if (loop > 100) {
							sw = true;
						}
					} while(!sw);
				}
			}
		}

	}
	/// <summary>
	/// Instantiates scenery for every tile whose object id is not "0", plus the object of any event
	/// on that tile, at block_size spacing with grid y mapped to world z. Chest objects are named
	/// with their chest number so each can be told apart. Item events use the dropped item's own
	/// prefab. Other events take searchname when one is set.
	/// </summary>
	public void setMapObj(){
		int wallnum = 0;
		//map data
		for (int i = 0; i < gameManager.map_size; i++) {
			for (int j = 0; j < gameManager.map_size; j++) {
				if (getMapObject (j, i) != "0") {
					
					string objdata = getMapObject (j, i);
					if (Resources.Load <GameObject>("Prefab/MapObject/" + objdata) != null) {
						GameObject newwall = Instantiate (Resources.Load <GameObject>("Prefab/MapObject/" + objdata));
						newwall.name = "Wall" + wallnum;
						newwall.transform.parent = DungeonObjBox.transform;
						Vector3 pos = newwall.transform.position;
						pos.x = j * gameManager.block_size;
						pos.z = i * gameManager.block_size;
						newwall.transform.position = pos;
						wallnum++;
					} else {
						Debug.LogError("マップオブジェクト設置エラー マップオブジェクト:" + objdata);
					}
				}

				//event data
				EventData data = getMapEvent (j, i, -1, 0, -1);
				if (data != null) {
					GameObject eventobj = null;
					if (data.obj != string.Empty){
						if (Resources.Load<GameObject> ("Prefab/" + data.obj) != null) {
							if (data.category == "CHESTRANDOM" || data.category == "CHESTMOVIE") {
								eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + data.obj));
								eventobj.name = data.obj + "(" + data.eventid + data.chestno + ")";
							} else if (data.category == "ITEM") {
								ItemData item = gameManager.playData.matrixItemObj [j] [i];
								if (item.dropobj != string.Empty) {
									eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + item.dropobj));
									eventobj.name = "DROPITEM(" + j + i + ")";
								}
							} else {
								eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + data.obj));
								if (data.searchname != string.Empty) {
									eventobj.name = data.searchname;
								} else {
									eventobj.name = data.obj + "(" + data.eventid + ")";
								}
							}
						} else {
							Debug.LogError("イベントオブジェクト設置エラー ID:" + data.eventid + " イベントオブジェクト:" + data.obj);
						}
					}
					if(eventobj!=null){
						data.setInstObj (eventobj);
						if (eventobj.tag == "Wall") {
							eventobj.transform.parent = DungeonObjBox.transform;
						}
						Vector3 pos = eventobj.transform.position;
						pos.x = data.x * gameManager.block_size;
						pos.z = data.y * gameManager.block_size;
						eventobj.transform.position = pos;

						Vector3 angle = eventobj.transform.localEulerAngles;
						angle.y = data.angle;
						eventobj.transform.localEulerAngles = angle;
					}
				}

			}
		}
	}
		
	/// <summary>
	/// マップの種類番号取得
	/// </summary>
	/// <returns>The map no.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private string getMapNo(int x ,int y){
		// Returns the tile's category digit "1", "2" or "3". Empty, unknown and out-of-range tiles
		// give "0". Like the other accessors, it flips y.
		if(x<0||y<0||x>30||y>30) {
			return "0";
		}
		string data = mapdata[x,30-y];
		if (data == "0") {
			return "0";

			//壁
		} else if (data.IndexOf ("1") == 0) {
			return "1";

			//地面
		} else if (data.IndexOf ("2") == 0) {
			return "2";

			//水面
		} else if (data.IndexOf ("3") == 0) {
			return "3";
		}
		return "0";
	}


	/// <summary>
	/// マップのオブジェクトデータ取得
	/// </summary>
	/// <returns>The map object.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public string getMapObject(int x ,int y){
		// Maps a tile code to a scenery prefab name. First digit 1 means wall, 2 ground and 3
		// water; a second digit picks the table slot, falling back to slot 0 when that slot is
		// blank or the character is not a digit. "25" gives mapobjground[5] when it is non-blank.
		// A bare "2" picks a random non-blank ground entry on each call. Other codes give "OBJ"
		// plus everything after the first character.
		if(x<0||y<0||x>30||y>30) {
			return "0";
		}
		string data = mapdata[x,30-y];
		if (data == "0") {
			return "0";

			//壁
		} else if (data.IndexOf ("1") == 0) {
			if (data.Length > 1) {
				string numdata = data.Substring (1, 1);
				int num;
				if (int.TryParse (numdata, out num)) {
					if (dungeondata.mapobjwall [num] != string.Empty) {
						return dungeondata.mapobjwall [num];
					} else {
						return dungeondata.mapobjwall [0];
					}
				} else {
					return dungeondata.mapobjwall [0];
				}
			} else {
				return dungeondata.mapobjwall [0];
			}

			//地面
		} else if (data.IndexOf ("2") == 0) {
			if (data.Length > 1) {
				string numdata = data.Substring (1, 1);
				int num;
				if (int.TryParse (numdata, out num)) {
					if (dungeondata.mapobjground [num] != string.Empty) {
						return dungeondata.mapobjground [num];
					} else {
						return dungeondata.mapobjground [0];
					}
				} else {
					return dungeondata.mapobjground [0];
				}
			} else {
				List<string> list = new List<string> ();
				for (int i = 0; i < dungeondata.mapobjground.Length; i++) {
					if (dungeondata.mapobjground [i] != string.Empty) {
						list.Add (dungeondata.mapobjground [i]);
					}
				}
				return list [UnityEngine.Random.Range (0, list.Count)];
			}

			//水面
		} else if (data.IndexOf ("3") == 0) {
			if (data.Length > 1) {
				string numdata = data.Substring (1, 1);
				int num;
				if (int.TryParse (numdata, out num)) {
					if (dungeondata.mapobjwater [num] != string.Empty) {
						return dungeondata.mapobjwater [num];
					} else {
						return dungeondata.mapobjwater [0];
					}
				} else {
					return dungeondata.mapobjwater [0];
				}
			} else {
				return dungeondata.mapobjwater [0];
			}
		}
		return "OBJ" + mapdata [x, 30 - y].Substring (1);
	}

	/// <summary>
	/// マップのステータスデータ取得
	/// </summary>
	/// <returns>The wallInfo data.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public string getMapStatus(int x,int y){
		// Movement class of a tile. Off the map reads "B", like walls; first digit 0 gives "O", 2
		// ground gives "R", and 3 gives "F". Any other first character is returned as it is.
		// getIsOneStepOkNg turns "O" into -2, "B" into -1 and "F" into status 2.
		if(x<0||y<0||x>30||y>30) {
			return "B";
		}
		if (mapdata[x,30-y].IndexOf ("0") == 0) {
			return "O";
		} else if (mapdata[x,30-y].IndexOf ("1") == 0) {
			return "B";
		} else if (mapdata[x,30-y].IndexOf ("2") == 0) {
			return "R";
		} else if (mapdata[x,30-y].IndexOf ("3") == 0) {
			return "F";
		}
		return mapdata [x, 30 - y].Substring (0, 1);
	}

	/// <summary>
	/// マップの上のイベントデータ取得
	/// </summary>
	/// <returns>event data</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public EventData getMapEvent(int x,int y,int direct,int step,int driven){
		// Finds the event step tiles from (x, y) in direction direct: north and south shift y,
		// east and west shift x, and diagonals shift both. direct -1 gives no shift and matches
		// events facing any way; driven -1 likewise matches any driven value. The first match
		// wins, in this order: a dropped item (as a fresh clone of ITEM-DROP), dungeon events
		// passing checkEvent, progress events in nextevent, the peddler, then chests.
		int stepX = 0;
		int stepY = 0;
		if (direct == DIRECT.NORTH) {
			stepX = step;
		} else if (direct == DIRECT.NORTHEAST) {
			stepY = step;
			stepX = step;
		} else if (direct == DIRECT.EAST) {
			stepY = step;
		} else if (direct == DIRECT.SOUTHEAST) {
			stepY = step;
			stepX = -1 * step;
		} else if (direct == DIRECT.SOUTH) {
			stepX = -1 * step;
		} else if (direct == DIRECT.SOUTHWEST) {
			stepY = -1 * step;
			stepX = -1 * step;
		} else if (direct == DIRECT.WEST) {
			stepY = -1 * step;
		} else if (direct == DIRECT.NORTHWEST) {
			stepY = -1 * step;
			stepX = step;
		}
		if (x > -1 && y > -1 && x < gameManager.map_size && y < gameManager.map_size) {
			if (gameManager.playData.matrixItemObj [x] [y] != null) {
				EventData tmpevent = this.dropevent.clone();
				tmpevent.x = x + stepY;
				tmpevent.y = y + stepX;
				return tmpevent;
			}
		}
		for (int i = 0; i < eventdata.Count; i++) {
			//通常イベント
			if (eventdata [i].x == x + stepY && eventdata [i].y == y + stepX) {
				if (eventdata [i].direct == direct || eventdata [i].direct == -1 || direct == -1) {
					if (eventdata [i].driven == driven || driven == -1) {
						if (gameManager.playData.checkEvent (eventdata [i])) {
							return eventdata [i];
						}
					}
				}
			}
		}

		//ダンジョン・クエスト進行上のイベント
		for (int i = 0; i < gameManager.playData.nextevent.Count; i++) {
			if (gameManager.playData.nextevent != null) {
				if (gameManager.playData.nextevent [i].x == x + stepY && gameManager.playData.nextevent [i].y == y + stepX) {
					if (gameManager.playData.nextevent [i].direct == direct || gameManager.playData.nextevent [i].direct == -1 || direct == -1) {
						if (gameManager.playData.nextevent [i].driven == driven || driven == -1) {
							if (gameManager.playData.checkEvent (gameManager.playData.nextevent [i])) {
								return gameManager.playData.nextevent [i];
							}
						}
					}
				}
			}
		}

		//ペドラー
		if (gameManager.playData.peddlerevent != null) {
			if (gameManager.playData.peddlerevent.x == x + stepY && gameManager.playData.peddlerevent.y == y + stepX) {
				return gameManager.playData.peddlerevent;
			}
		}

		//宝箱
		for (int i = 0; i < gameManager.playData.chestevent.Count; i++) {
			if (gameManager.playData.chestevent [i] != null) {
				if (gameManager.playData.chestevent [i].x == x + stepY && gameManager.playData.chestevent [i].y == y + stepX) {
					return gameManager.playData.chestevent [i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// マップのキャラデータ取得
	/// </summary>
	/// <returns>char data</returns>
	/// <param name="x">X.</param>
	/// <param name="y">Y.</param>
	public CharData getMapChar(int x,int y){
		// No bounds check here. Callers test getMapStatus first, and short-circuiting keeps
		// out-of-range tiles from reaching the grid.
		return matrixCharObj [x, y];
	}
	public List<string> getEncountChar(){
		return encountdata;
	}
	public List<string> getRareEncountChar(){
		return rareencountdata;
	}

	public void buttonCheat(){
		// Opens the cheat UI on the sixth press within the window begun by the first press.
		// resetcallcheat zeroes the count about 3 seconds later (scaled by getWaitTime). Six quick
		// presses open it; five presses and a pause do not.
		if (callcheat == 0) {
			StartCoroutine (resetcallcheat ());
		}
		this.callcheat++;
		if (callcheat > 5) {
			gameManager.setUI (UICheat,null);
			callcheat = 0;
		}
	}
	private IEnumerator resetcallcheat(){
		yield return new WaitForSeconds (gameManager.getWaitTime (3f));
		if (callcheat > 0) {
			callcheat = 0;
		}
	}

	public void showHeroStatus(){
		herostatus.GetComponent<statusManager> ().showUpdata();
	}


	/// <summary>
	/// 次のマスに進めるか調べる
	/// </summary>
	/// <returns>状況スコア</returns>
	/// <param name="chardata">キャラデータ</param>
	/// <param name="direct">方向</param>
	/// <param name="checkpreevent">イベント判定フラグ</param>
	/// <param name="checkdeadpoint">デッドポイント判定フラグ</param>
	/// <param name="stepnum">変化させる長さ</param>
	/// <param name="distance">長楕円の長さ</param>
	public int getIsOneStepOkNg(CharData chardata,int direct,bool checkpreevent,bool checkdeadpoint=true,int stepnum=1,int distance=1){
		// Checks a step in direct for each of the first distance steps and for every footprint
		// cell. Returns -2 on an "O" tile. Returns -1 for a wall, the map edge, a cut corner, or,
		// when checkpreevent is set, a ground tile holding an event whose driven is neither 0 nor
		// -1. Returns 2 when any cell is "F" or holds a FALL event, and 1 otherwise.
		int locatex = chardata.getLocationX ();
		int locatey = chardata.getLocationY ();
		int status = 1;
		//長楕円対応
		int step = stepnum;
		for (int k = 0; k < distance; k++) {
			step = k + 1;
		
			for (int n = 0; n < chardata.block; n++) {
				for (int m = 0; m < chardata.block; m++) {
					int checkx = locatex;
					int checky = locatey;
					if (direct == DIRECT.NORTH) {
						checkx += n;
						checky = checky + step - m;
					} else if (direct == DIRECT.NORTHEAST) {
						checkx = checkx + step + n;
						checky = checky + step - m;
					} else if (direct == DIRECT.EAST) {
						checkx = checkx + step + n;
						checky -= m;
					} else if (direct == DIRECT.SOUTHEAST) {
						checkx = checkx + step + n;
						checky = checky - step - m;
					} else if (direct == DIRECT.SOUTH) {
						checkx += n;
						checky = checky - step - m;
					} else if (direct == DIRECT.SOUTHWEST) {
						checkx = checkx - step + n;
						checky = checky - step - m;
					} else if (direct == DIRECT.WEST) {
						checkx -= step;
						checky -= m;
					} else if (direct == DIRECT.NORTHWEST) {
						checkx = checkx - step + n;
						checky = checky + step - m;
					}

					string statuscheck = getMapStatus (checkx, checky);
					bool ispre = true;
					EventData pre = getMapEvent (checkx, checky, -1, 0, -1);
					if (pre == null || pre.driven == 0 || pre.driven == -1) {
						ispre = false;
					}
					if (pre != null && pre.category == "FALL") {
						statuscheck = "F";
					}
					if (statuscheck == "O") {
						return -2;
					}
					if (statuscheck == "B") {
						return -1;
					}
					if (status == 1 && statuscheck == "F") {
						status = 2;
					}
					if (statuscheck == "R" && checkpreevent && ispre) {
						return -1;
					}
					//デッド判定
					if (checkdeadpoint) {
						int deadx1 = locatex + n;
						int deady1 = locatey - m;
						int deadx2 = locatex + n;
						int deady2 = locatey - m;
						if (direct == DIRECT.NORTHEAST) {
							deadx1 += step - 1;
							deady1 += step;
							deadx2 += step;
							deady2 += step - 1;
						} else if (direct == DIRECT.SOUTHEAST) {
							deadx1 += step;
							deady1 -= step - 1;
							deadx2 += step - 1;
							deady2 -= step;
						} else if (direct == DIRECT.SOUTHWEST) {
							deadx1 -= step;
							deady1 -= step - 1;
							deadx2 -= step - 1;
							deady2 -= step;
						} else if (direct == DIRECT.NORTHWEST) {
							deadx1 -= step - 1;
							deady1 += step;
							deadx2 -= step;
							deady2 += step - 1;
						}
						bool sw = true;
						if (getMapStatus (deadx1, deady1) == "R" || getMapStatus (deadx1, deady1) == "F") {
							if (getMapStatus (deadx2, deady2) == "R" || getMapStatus (deadx2, deady2) == "F") {
								sw = false;
							}
						}
						if (sw) {
							return -1;
						}
					}
				}
			}
		}
		return status;
	}
	public List<CharData> getMatrixChardate(CharData chardata,int direct,int step=1){
		// Lists the characters in the footprint shifted step tiles in direct, leaving out chardata
		// itself by number. A large character covering several checked cells is listed once per
		// cell.
		List<CharData> tmp = new List<CharData> ();
		for (int n = 0; n < chardata.block; n++) {
			for (int m = 0; m < chardata.block; m++) {
				int checkx = chardata.getLocationX ();
				int checky = chardata.getLocationY ();

				if(direct==DIRECT.NORTH) {
					checkx += n;
					checky = checky + step - m;
				} else if (direct == DIRECT.NORTHEAST) {
					checkx = checkx + step + n;
					checky = checky + step - m;
				} else if (direct == DIRECT.EAST) {
					checkx = checkx + step + n;
					checky -= m;
				} else if (direct == DIRECT.SOUTHEAST) {
					checkx = checkx + step + n;
					checky = checky - step - m;
				} else if (direct == DIRECT.SOUTH) {
					checkx += n;
					checky = checky - step - m;
				} else if (direct == DIRECT.SOUTHWEST) {
					checkx = checkx - step + n;
					checky = checky - step - m;
				} else if (direct == DIRECT.WEST) {
					checkx -= step;
					checky -= m;
				} else if (direct == DIRECT.NORTHWEST) {
					checkx = checkx - step + n;
					checky = checky + step - m;
				}

				if (matrixCharObj [checkx, checky] != null && chardata.getNo () != matrixCharObj [checkx, checky].getNo ()) {
					tmp.Add (matrixCharObj [checkx, checky]);
				}
			}
		}
		return tmp;
	}

	private void setDeathPenalty(){
		// Death penalty: statuses cleared, HP set to 1, camera zoomed, hero moved to the start
		// dungeon with a fresh layout. Gold is halved with integer division, so 7 becomes 3. Only
		// the hero stays active, the item grid is rebuilt, isherodown is released and the game
		// autosaves.
		gameManager.playData.getHeroData ().resetStatus ("CLEAR");
		gameManager.playData.getHeroData ().setHp (1);
		gameManager.playData.camerazoom = true;
		gameManager.playData.dungeonID = gameManager.start_dungeon;
		gameManager.playData.mapID = string.Empty;
		gameManager.playData.getHeroData ().setDirect (gameManager.start_direct);
		DungeonData startdungeondata = dataManager.findDungeonDB (gameManager.start_dungeon);
		gameManager.playData.getHeroData ().setLocationX (startdungeondata.posx);
		gameManager.playData.getHeroData ().setLocationY (startdungeondata.posy);
		if (gameManager.playData.gold > 0) {
			gameManager.playData.gold = gameManager.playData.gold / 2;
		}
		// The new bag keeps only equipped items and item ids containing EVENT.
		this.evacuationbag = gameManager.playData.bagitemdata;
		List<ItemData> itemdata = new List<ItemData> ();
		for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
			if (gameManager.playData.getIsEquiping(gameManager.playData.bagitemdata [i].getBagID()) || gameManager.playData.bagitemdata [i].getItemID ().IndexOf ("EVENT") > -1) {
				itemdata.Add (gameManager.playData.bagitemdata [i]);
			}
		}
		gameManager.playData.bagitemdata = itemdata;
		CharData herochar = gameManager.playData.activechardata [0];
		gameManager.playData.activechardata = new List<CharData> ();
		gameManager.playData.activechardata.Add (herochar);
		gameManager.playData.matrixItemObj = new ItemData[gameManager.map_size][];
		for (int i=0; i<gameManager.map_size; i++) {
			gameManager.playData.matrixItemObj [i] = new ItemData[gameManager.map_size];
		}

		isherodown = false;
		gameManager.saveAuto();

	}

	/// <summary>
	/// カメラの設定
	/// </summary>
	public void setCamera(){
		//カメラ位置オブジェクトの取得
		GameObject camera1in = GameObject.Find ("Camera1I");
		GameObject camera1out = GameObject.Find ("Camera1O");
		GameObject camera2in = GameObject.Find ("Camera2I");
		GameObject camera2out = GameObject.Find ("Camera2O");
		GameObject camera3 = GameObject.Find ("Camera3");
		GameObject cameraobj = GameObject.Find ("MainCamera");
		Camera maincamera = cameraobj.GetComponent<Camera> ();
		//カメラの設定
		if (gameManager.systemData.cameramode == 0) {
			if (gameManager.playData.camerazoom) {
				maincamera.transform.position = camera1in.transform.position;
				maincamera.transform.localEulerAngles = camera1in.transform.localEulerAngles;
				maincamera.orthographicSize = 200f;
			} else {
				maincamera.transform.position = camera1out.transform.position;
				maincamera.transform.localEulerAngles = camera1in.transform.localEulerAngles;
				maincamera.orthographicSize = 300;
			}
		} else if (gameManager.systemData.cameramode == 1) {
			if (gameManager.playData.camerazoom) {
				maincamera.transform.position = camera2in.transform.position;
				maincamera.transform.localEulerAngles = camera2in.transform.localEulerAngles;
				maincamera.orthographicSize = 200f;
			} else {
				maincamera.transform.position = camera2out.transform.position;
				maincamera.transform.localEulerAngles = camera2in.transform.localEulerAngles;
				maincamera.orthographicSize = 300;
			}
		} else if (gameManager.systemData.cameramode == 2) {
			cameraobj.transform.position = camera3.transform.position;
			cameraobj.transform.localEulerAngles = camera3.transform.localEulerAngles;
			maincamera.orthographicSize = 70f;
		}
	}


	/// <summary>
	/// プレイヤーコメント表示
	/// </summary>
	/// <param name="comment">コメント</param>
	/// <param name="mode">モード。0=緑、1=赤。</param>
	public void setcomment(string comment,int mode){
		// Shows one comment at a time. Calls made while one is on screen are dropped, not queued.
		if (iscomment == false) {
			iscomment = true;
			StartCoroutine (showcomment (comment,mode));
		}
	}
	/// <summary>
	/// The text is looked up by key through findLocalText. Mode 0 tints the back green and mode 1
	/// red; any other mode keeps the last tint. The comment hides after 2 unscaled seconds, not
	/// getWaitTime.
	/// </summary>
	public IEnumerator showcomment(string comment,int mode){
		this.herocomment.transform.Find ("text").GetComponent<Text> ().text = dataManager.findLocalText (comment);
		if (mode == 0) {
			this.herocomment.transform.Find ("back").GetComponent<Image> ().color = new Color (0, 0.5f, 0);
		} else if(mode==1) {
			this.herocomment.transform.Find ("back").GetComponent<Image> ().color = new Color (0.5f, 0, 0);
		}
		this.herocomment.SetActive (true);
		yield return new WaitForSeconds (2f);
		this.herocomment.SetActive (false);
		iscomment = false;
	}
	/// <summary>
	/// キャラクター生成
	/// </summary>
	/// <returns>生成したオブジェクト</returns>
	/// <param name="chardata">キャラクターデータ</param>
	public GameObject instanceCharObj(CharData chardata){
		//スケールの取得
		float scale = chardata.size * 0.01f;
		//キャラクターオブジェクトの生成
		GameObject mob = (GameObject)Instantiate(Resources.Load("Prefab/MobObj"));//生成
		// The MobObj wrapper is scaled by size / 100, so size 150 gives 1.5. The character's model
		// goes under the Action/Float/Body child, the same node that Cube transformation empties
		// and refills.
		mob.name = chardata.getName();//名前設定
		mob.transform.SetParent (GetComponent<dungeonManager> ().CharObjBox.transform);//親指定
		mob.transform.localScale = new Vector3 (scale, scale, scale);//大きさ指定
		mob.GetComponent<ObjControler> ().init (chardata,matrixCharObj);//キャラ配置
		mob.GetComponent<ObjControler> ().setFloatmode (chardata.isFloat());//飛行判定
		//キャラの見た目生成
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Char/"+chardata.getObjFile()));
		obj.transform.SetParent (mob.transform.Find ("Action/Float/Body").transform);
		obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		obj.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		obj.transform.localScale = new Vector3 (1f, 1f, 1f);
		if (chardata.getID () == "Cube0") {
			obj.GetComponent <Animator> ().Play ("CubeSleep");
		}
		return mob;
	}

	public void showBossDefeat(CharData bosschar){
		// Cube bosses get no boss chest.
		bossx = bosschar.getLocationX ();
		bossy = bosschar.getLocationY ();
		bool isbosschest = true;
		if (bosschar.getID ().IndexOf ("Cube") > -1) {
			isbosschest = false;
		}
		StartCoroutine (actionBossDefeat (isbosschest));
	}
	private IEnumerator actionBossDefeat(bool isbosschest){
		// Runs after a curtain and short delays. With goal 2, stairs to dungeondata.next appear on
		// the boss's tile. A fixed boss drop takes priority over a special drop, which gets random
		// modifiers between half and all of the dungeon modify level. The boss chest, rolled in
		// loadMapData, is placed one tile east of the boss, and bosschestno records its index in
		// chestevent.
		yield return new WaitForSeconds (gameManager.getWaitTime (1.5f));
		Instantiate (Resources.Load<GameObject> ("Prefab/System/Curtain2"));
		yield return new WaitForSeconds (gameManager.getWaitTime (2f));

		//ダンジョンクリア表示
		if (dungeondata.goal == 2) {
			DungeonData nextdungeondata = dataManager.findDungeonDB (dungeondata.next);
			EventData tmp = dataManager.findEventDB ("NEXT-FLOOR");
			tmp.dungeonid = gameManager.playData.dungeonID;
			tmp.x = bossx;
			tmp.y = bossy;
			tmp.t_dungeon = dungeondata.next;
			tmp.t_x = nextdungeondata.posx;
			tmp.t_y = nextdungeondata.posy;
			gameManager.playData.nextevent.Add (tmp);

			GameObject eventobj = null;
			if (tmp.obj != string.Empty) {
				eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + tmp.obj));
				eventobj.name = tmp.obj + "(" + tmp.eventid + ")";
			}
			if (eventobj != null) {
				if (eventobj.tag == "Wall") {
					eventobj.transform.parent = DungeonObjBox.transform;
				}
				Vector3 pos = eventobj.transform.position;
				pos.x = bossx * gameManager.block_size;
				pos.z = bossy * gameManager.block_size;
				eventobj.transform.position = pos;

				Vector3 angle = eventobj.transform.localEulerAngles;
				angle.y = tmp.angle;
				eventobj.transform.localEulerAngles = angle;
			}
		}

		//ボス固有のドロップ
		EventData bossevent = dataManager.findEventDB (dungeondata.boss);
		ItemData eventitemdata = null;
		if(bossevent != null && bossevent.drop != string.Empty) {
			eventitemdata = dataManager.findItemDB (bossevent.drop);
			if (eventitemdata != null) {
				eventitemdata.init (1, 1);
				gameManager.playData.addBagItemData (eventitemdata, true);
			}
		}else if(bossevent != null && bossevent.specialdrop != string.Empty) {
			eventitemdata = dataManager.getSpecialDrop (bossevent.specialdrop,dungeondata);
			if (eventitemdata != null) {
				eventitemdata.init (1, 1);
				eventitemdata.setRandomModify (dungeondata.getModifyLevel()/2,dungeondata.getModifyLevel(),-1);
				gameManager.playData.addBagItemData (eventitemdata, true);
			}
		}

		//ボス用宝箱の設置
		if (isbosschest) {
			EventData chestevent = dataManager.findEventDB ("CHEST-BOSS");
			gameManager.playData.bosschest.x = bossx + 1;
			gameManager.playData.bosschest.y = bossy;
			chestevent.x = bossx + 1;
			chestevent.y = bossy;
			gameManager.playData.bosschestno = gameManager.playData.chestevent.Count;
			gameManager.playData.chestevent.Add (chestevent);

			GameObject eventobj = null;
			if (chestevent.obj != string.Empty) {
				eventobj = Instantiate (Resources.Load<GameObject> ("Prefab/" + chestevent.obj));
				eventobj.name = chestevent.obj + "(" + chestevent.eventid + ")";
			}
			if (eventobj != null) {
				if (eventobj.tag == "Wall") {
					eventobj.transform.parent = DungeonObjBox.transform;
				}
				chestevent.setInstObj (eventobj);
				Vector3 pos = eventobj.transform.position;
				pos.x = chestevent.x * gameManager.block_size;
				pos.z = chestevent.y * gameManager.block_size;
				eventobj.transform.position = pos;

				Vector3 angle = eventobj.transform.localEulerAngles;
				angle.y = chestevent.angle;
				eventobj.transform.localEulerAngles = angle;
			}
		}

		//ゲーム終了
		if (dungeondata.boss == "BOSS-DUNGEON12") {	
			// BOSS-DUNGEON12 ends the game with the ending UI; any other boss shows the clear UI
			// with the dropped item. In both cases progressEvent then records the boss as done.
			soundManager.playBGM ("Ending");
			Instantiate (UIEnding);
		} else {
			soundManager.playBGM ("Clear");
			GameObject uiclear = Instantiate (UIClear);
			uiclear.GetComponent<UIClear> ().init (dungeondata,eventitemdata);
		}
		//クリア表示
		gameManager.playData.progressEvent (dungeondata.boss);

		//カーテン閉じる
		GameObject[] curtains = GameObject.FindGameObjectsWithTag ("Curtain");
		foreach (GameObject curtain in curtains) {
			Destroy (curtain);
		}
	}

	public void setDarkness(){
		// Sets the darkness overlay's reveal size from the lamp: scale 12 while the lamp is
		// non-zero, otherwise 7 in camera mode 2 and 4 in other modes. Fog is switched on or off
		// separately from dungeondata.fog.
		if (dungeondata.darkness > 0) {
			this.darknessobj.SetActive (true);
			if (gameManager.playData.lamp != 0) {
				if (gameManager.systemData.cameramode == 2) {
					this.darknesstransform.anchoredPosition = new Vector2(0, 105);
					this.darknesstransform.localScale = new Vector2 (12, 12);
				} else {
					this.darknesstransform.anchoredPosition = new Vector2(0, 105);
					this.darknesstransform.localScale = new Vector2 (12, 12);
				}
			} else {
				if (gameManager.systemData.cameramode == 2) {
					this.darknesstransform.anchoredPosition = new Vector2(0, 105);
					this.darknesstransform.localScale = new Vector2 (7, 7);
				} else {
					this.darknesstransform.anchoredPosition = new Vector2(0, 105);
					this.darknesstransform.localScale = new Vector2 (4, 4);
				}
			}
		} else {
			this.darknessobj.SetActive (false);
		}
		if (dungeondata.fog > 0) {
			this.fogobj.SetActive (true);
		} else {
			this.fogobj.SetActive (false);
		}
	}

	public void setDamageFloor(){
		// isfloordamage becomes true only when the dungeon deals floor damage, the hero is not
		// floating and the bag lacks the dungeon's nodamegeitem. It is computed on entry, so items
		// or flight gained afterwards take effect from the next entry.
		if (dungeondata.damage > 0) {
			CharData herodata = gameManager.playData.getHeroData ();
			bool hasnodamageitem = false;
			if (dungeondata.nodamegeitem != string.Empty) {
				for (int i = 0; i < gameManager.playData.bagitemdata.Count; i++) {
					if (gameManager.playData.bagitemdata [i].getItemID () == dungeondata.nodamegeitem) {
						hasnodamageitem = true;
						break;
					}
				}
			}
			if (herodata.isFloat () == false && hasnodamageitem == false) {
				isfloordamage = true;
			} else {
				isfloordamage = false;
			}
		} else {
			isfloordamage = false;
		}
	}
}
