/*
 * Shows the hero's skills as a column of slot rows, keeps one row highlighted, and either uses the
 * selected skill in the dungeon turn or assigns it to shortcut buttons. init must run first: it
 * reads the hero's skills, rebuilds the slot list and draws the rows, the highlight and the
 * shortcut icons. Tapping a row selects it, and tapping the selected row again uses the skill in
 * SELECT or USE mode. A separate check path opens an error dialog for the first failed rule, or
 * else hides the list, switches to USE and lays range blocks around the hero inside a copy of a
 * template object. The mode string is shared state that steers back, touchSlot and use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISkill : MonoBehaviour{
	/// <summary>
	/// Hero data captured by init; showSetskill reads its skill array to draw the shortcut icons.
	/// </summary>
	private CharData chardata;
	//Slot
	[SerializeField]
	private GameObject baseslot;
	/// <summary>
	/// Slot rows in index order: row i shows skilldata[i] and is named "Slot" plus i, which
	/// touchSlot parses back into the index.
	/// </summary>
	[SerializeField]
	private List<GameObject> slotobj;
	//Button
	[SerializeField]
	private GameObject buttonuse;
	[SerializeField]
	private GameObject buttonset;
	/// <summary>
	/// Shortcut button i shows chardata.skill[i], so this array must not be longer than the hero's
	/// skill array.
	/// </summary>
	[SerializeField]
	private GameObject[] buttonsetskill;
	//Listobj
	[SerializeField]
	private GameObject	Listobj;
	//Square
	[SerializeField]
	private GameObject Squareobj;
	/// <summary>
	/// Copy of Squareobj that holds the range blocks; destroying it removes all the blocks at once.
	/// </summary>
	[SerializeField]
	private GameObject Squareobj2;
	//RangeBlock
	[SerializeField]
	private GameObject RangeBlock;

	/// <summary>
	/// Set by init; back and selectskill switch it between SELECT and USE, and SET only enables
	/// shortcut assignment.
	/// </summary>
	private string mode = "";

	private List<SkillData> skilldata;
	/// <summary>
	/// Index into both skilldata and slotobj of the highlighted row.
	/// </summary>
	private int selectno = 0;

	void Start () {
	}
	/// <summary>
	/// Order matters: skilldata and an empty slotobj must exist before showList fills the rows, and
	/// showSelect needs those rows. A mode other than the three known ones enables neither button.
	/// </summary>
	public void init(string mode){
		chardata = gameManager.playData.getHeroData ();
		this.mode = mode;
		// SELECT and USE both show the same use button.
		if(mode == "SELECT"){
			buttonuse.SetActive(true);
		}
		if(mode == "USE"){
			buttonuse.SetActive(true);
		}
		if(mode == "SET"){
			buttonset.SetActive(true);
		}
		skilldata = gameManager.playData.getHeroData().getSkill();
		slotobj = new List<GameObject> ();
		selectno = 0;
		showList ();
		showSelect ();
		showSetskill ();
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape is ignored while a dialog is open.
			if (gameManager.dialog == null) {
				back ();
				return;
			}
		}
	}
	/// <summary>
	/// In SELECT it closes this screen and returns to the dungeon status UI. In USE it steps back
	/// one level, showing the list again and removing the range blocks. In SET only the cancel
	/// sound plays.
	/// </summary>
	public void back(){
		soundManager.playSE ("cancel");
		if (mode == "SELECT") {
			gameManager.setUI (gameManager.mainManager.GetComponent<dungeonManager> ().UIStatus,null);
			gameManager.deleteUI (gameObject);
		} else if (mode == "USE") {
			Listobj.SetActive (true);
			Destroy (Squareobj2);
			mode = "SELECT";
		} 
	}


	public void touchSlot(GameObject obj){
		// The index comes from the object name, so "Slot3" gives 3. A name that does not follow
		// the "Slot" plus number pattern makes int.Parse throw.
		int no = int.Parse (obj.name.Replace ("Slot", string.Empty));
		// The first tap on a row selects it, and a second tap on the selected row uses it. In SET
		// mode the second tap does nothing.
		if (this.selectno != no) {
			soundManager.playSE ("click");
			this.selectno = no;
			showSelect ();
		} else {
			if (mode == "SELECT") {
				use ();
			} else if (mode == "USE") {
				use ();
			}
		}
	}

	/// <summary>
	/// Row 0 reuses baseslot itself and later rows are clones under the same parent. An empty skill
	/// list therefore leaves baseslot with its template content and adds no entry to slotobj.
	/// </summary>
	private void showList(){
		for (int i = 0; i < skilldata.Count; i++) {
			GameObject slot = null;
			if (i == 0) {
				slot = baseslot;
			} else {
				slot = Instantiate (baseslot);
			}
			slotobj.Add (slot);
			slot.name = "Slot" + i;
			slot.transform.SetParent (baseslot.transform.parent);
			// SetParent keeps world scale by default, which can change the local scale, so the
			// scale is reset to 1 afterwards.
			slot.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			slot.transform.Find ("Icon").GetComponent<Image> ().sprite = skilldata[i].getIcon();
			slot.transform.Find ("Name").GetComponent<Text> ().text = skilldata[i].getName();
			slot.transform.Find ("Text").GetComponent<Text> ().text = skilldata[i].getInfo();
			slot.transform.Find ("SP/SP").GetComponent<Text> ().text = "" + skilldata[i].getSp();
			CharData cd = gameManager.playData.getHeroData();
			// The shown cooldown is base CT divided by dex and rounded up: CT 10 with dex 3 gives
			// ceil(3.33) = 4.
			int ct = Mathf.CeilToInt((float)skilldata[i].getCt()/cd.getDex());
			slot.transform.Find ("CT/CT").GetComponent<Text> ().text = "" + ct;
			// This is the hero's current CT value for the skill divided by the base CT, so 5 of 10
			// gives 0.5. It becomes the vertical scale of the icon's ctimage, and the other axes
			// are copied from the SP text's scale.
			float per = (float)cd.getSkillCT (skilldata [i].id) / skilldata [i].getCt();
			Vector3 pv = slot.transform.Find ("SP/SP").GetComponent<RectTransform> ().localScale;
			pv.y = per;
			slot.transform.Find ("Icon/ctimage").GetComponent<RectTransform> ().localScale = pv;
			// A skill tied to equipment shows that item's icon, loaded from Image/ETC under the
			// equip value.
			if (skilldata [i].equip == string.Empty) {
				slot.transform.Find ("iconequip").gameObject.SetActive (false);
			} else {
				slot.transform.Find ("iconequip").gameObject.SetActive (true);
				slot.transform.Find ("iconequip/icon").GetComponent<Image> ().sprite = 
					Resources.Load<Sprite> ("Image/ETC/" + skilldata [i].equip);
			}
		}
		showSelect ();
	}
	/// <summary>
	/// Only the row at selectno gets a half-transparent white back; every other row is cleared to
	/// transparent.
	/// </summary>
	private void showSelect(){
		for (int i = 0; i < slotobj.Count; i++) {
			if (i == selectno) {
				slotobj [i].transform.Find ("back").GetComponent<Image> ().color = new Color (1f,1f,1f,0.5f);
			} else {
				slotobj [i].transform.Find ("back").GetComponent<Image> ().color = new Color (0f,0f,0f,0f);
			}
		}
	}
	/// <summary>
	/// An empty shortcut entry shows the Image/backclear sprite. Any other entry shows the icon of
	/// the skill found by id in the skill database.
	/// </summary>
	private void showSetskill(){
		for (int i = 0; i < buttonsetskill.Length; i++) {
			if(chardata.skill[i] != string.Empty){
				SkillData sd = dataManager.findSkillDB (chardata.skill [i]);
				buttonsetskill [i].transform.Find ("Image").GetComponent<Image> ().sprite = sd.getIcon ();
			}else{
				buttonsetskill [i].transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite>("Image/backclear");
			}
		}
	}

	/// <summary>
	/// SELECT and USE both run useskill; SET does nothing.
	/// </summary>
	public void use(){
		if (mode == "SELECT") {
			useskill ();
		} else if (mode == "USE") {
			useskill();
		}
	}
	/// <summary>
	/// Removes any range blocks, then asks the hero whether a clone of the selected skill is
	/// usable. An empty message means it can be used.
	/// </summary>
	private void useskill(){
		Destroy (Squareobj2);
		CharData hero = gameManager.playData.getHeroData ();
		SkillData skill = skilldata[selectno].clone ();
		string mes = hero.isUsableSkill (skill);

		if (mes == "") {
			// Unless allskill is on, SP is kept if either roll succeeds. The first roll succeeds
			// with the saving ability value as a percent chance. The second succeeds with twice
			// the armor's SAVING level as a percent, so level 10 gives 20 in 100.
			if (!gameManager.allskill) {
				bool saving = false;
				if (UnityEngine.Random.Range (0, 100) < hero.getAbilitySaving ()) {
					saving = true;
				}
				ItemData item = hero.getEquipItem ((int)ITEMSLOT.ARMOR);
				if (UnityEngine.Random.Range (0, 100) < item.getModifyLevel ("SAVING") * 2) {
					saving = true;
				}
				if (!saving) {
					hero.decreseSp (skill.getSp ());
				}
			}
			// allskill also skips starting the skill's cooldown.
			if (!gameManager.allskill) {
				gameManager.playData.getHeroData ().setSkillCT (skill);
			}
            // Marks the turn, stores the skill on the hero, starts the turn, then swaps this
            // screen for the player UI and deletes this screen.
            gameManager.mainManager.GetComponent<dungeonManager>().isturn = true;
			hero.setUseSkill (skill);
			gameManager.mainManager.GetComponent<dungeonManager> ().startTurn ();
			gameManager.setUI (gameManager.mainManager.GetComponent<dungeonManager> ().UIPlayer, null);
			gameManager.deleteUI (gameObject);
		}else{
			// On failure this screen stays open, and the hero's message is shown as a dungeon
			// comment.
			soundManager.playSE ("error");
            gameManager.mainManager.GetComponent<dungeonManager>().setcomment(mes, 0);
		}

	}
	/// <summary>
	/// Toggles the selected skill in shortcut entry no: if the entry already holds the same id it
	/// is cleared, otherwise it is overwritten. The same skill can sit in several entries.
	/// </summary>
	public void setskill(int no){
		soundManager.playSE ("equip");
		CharData hero = gameManager.playData.getHeroData ();
		SkillData skill = skilldata[selectno].clone ();
		if (hero.skill [no] == skill.id) {
			hero.skill [no] = string.Empty;
		} else {
			hero.skill [no] = skill.id;
		}
		showSetskill ();
	}
	/// <summary>
	/// Checks run in order, and only the first one that fails opens an OK dialog: paralysis,
	/// overweight, robot count, pet count, required equipment, SP, then cooldown. allskill bypasses
	/// only the SP and cooldown checks.
	/// </summary>
	private void selectskill(){
		CharData hero = gameManager.playData.getHeroData ();
		SkillData skill = skilldata[selectno].clone ();
		bool find = false;
		if(skill.equip != string.Empty){
			for (int i = 0; i < hero.equipment.Length; i++) {
				// Required equipment counts as found when any equipped item's id contains the
				// equip string as a substring.
				if (hero.getEquipItem (i) != null && hero.getEquipItem (i).getItemID ().IndexOf (skill.equip) > -1) {
					find = true;
				}
			}
		}
		if (gameManager.playData.getHeroData ().getStatusLevel ("PARALYSIS") > 0) {
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("paralysisskill"), null, "", "", null, true);
		} else if (gameManager.playData.getHeroData ().isWeightover ()) {
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("overweight"), null, "", "", null, true);
		} else if (skill.getID() == "ASKILL-ROBOT" && !hero.getAbilityRobotNum ()) {
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("robotnumover"), null, "", "", null, true);
		} else if (skill.getID() == "ASKILL-TAMING" && !hero.getAbilityPetNum ()) {
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("petnumover"), null, "", "", null, true);
		} else if(skill.equip != string.Empty && !find){
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("noneedequip"), null, "", "", null, true);
		} else if(hero.getSp () < skill.getSp() && !gameManager.allskill){
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("shortsp"), null, "", "", null, true);
		} else if(gameManager.playData.getHeroData().getSkillCT(skill.id)!=0 && !gameManager.allskill){
			soundManager.playSE ("error");
			GameObject dialog = Instantiate (Resources.Load<GameObject> ("Prefab/System/UIDialog"));
			dialog.GetComponent<UIDialog> ().init ("OKONLY", "", dataManager.findLocalText ("shortct"), null, "", "", null, true);
		} else {
            soundManager.playSE("click");
            // On success the list hides and mode becomes USE, so back or Escape can undo this
            // step. A fresh copy of Squareobj collects the blocks.
            Listobj.SetActive (false);
			mode = "USE";
			Squareobj2 = Instantiate(Squareobj);
			Squareobj2.SetActive (true);
			int range = 0;
			// Reach depends on reflect: 0 adds the distance of the item in slot 0, 1 adds the item
			// in slot 1, and any other value uses the skill distance alone. A skill distance of 1
			// plus a weapon distance of 2 gives range 3.
			if (skill.reflect == 0) {
				ItemData weapon = hero.getEquipItem (0);
				range = skill.getDistance(hero) + weapon.getDistance(hero);
			} else if (skill.reflect == 1) {
				ItemData sub = hero.getEquipItem (1);
				range = skill.getDistance(hero) + sub.getDistance(hero);
			} else {
				range = skill.getDistance(hero);
			}
			//FIRINGBLOCKS
			if (skill.firing == 0 || (skill.firing == 1 && range > 0)) {
				// Firing mode 0, or mode 1 with range above 0: for each sideways offset i from
				// -skill.range to +skill.range, a line of blocks runs away from the hero in its
				// facing direction.
				for (int i = skill.range * -1; i < skill.range + 1; i++) {
					int xplus = 0;
					int zplus = 0;
					Vector3 bpv = hero.getLink3DObj().transform.position;
					// For straight facings the start of the line shifts sideways by i blocks. For
					// diagonal facings a negative i shifts along x and a positive i along z, with
					// signs set per direction.
					if (hero.getDirect () == DIRECT.NORTH) {
						zplus += 1;
						bpv.x += i * gameManager.block_size;
					}
					if (hero.getDirect () == DIRECT.NORTHEAST) {
						xplus += 1;
						zplus += 1;
						if (i < 0) {
							bpv.x += i * gameManager.block_size;
						}
						if (i > 0) {
							bpv.z -= i * gameManager.block_size;
						}
					}
					if (hero.getDirect () == DIRECT.EAST) {
						xplus += 1;
						bpv.z += i * gameManager.block_size;
					}
					if (hero.getDirect () == DIRECT.SOUTHEAST) {
						xplus += 1;
						zplus -= 1;
						if (i < 0) {
							bpv.x -= i * gameManager.block_size;
						}
						if (i > 0) {
							bpv.z -= i * gameManager.block_size;
						}
					}
					if (hero.getDirect () == DIRECT.SOUTH) {
						zplus -= 1;
						bpv.x += i * gameManager.block_size;
					}
					if (hero.getDirect () == DIRECT.SOUTHWEST) {
						xplus -= 1;
						zplus -= 1;
						if (i < 0) {
							bpv.x += i * gameManager.block_size;
						}
						if (i > 0) {
							bpv.z -= i * gameManager.block_size;
						}
					}
					if (hero.getDirect () == DIRECT.WEST) {
						xplus -= 1;
						bpv.z += i * gameManager.block_size;
					}
					if (hero.getDirect () == DIRECT.NORTHWEST) {
						xplus -= 1;
						zplus += 1;
						if (i < 0) {
							bpv.x += i * gameManager.block_size;
						}
						if (i > 0) {
							bpv.z += i * gameManager.block_size;
						}
					}
					// Blocks sit 1 to range steps beyond the shifted start, at height 0.5. For
					// example, range 3 facing EAST with i = 0 places blocks at x + 1, x + 2 and x
					// + 3 block sizes.
					for (int ii = 0; ii < range; ii++) {
						GameObject blockobj = Instantiate (RangeBlock);
						blockobj.transform.SetParent (Squareobj2.transform);
						Vector3 pv = bpv;
						pv.y = 0.5f;
						pv.x = bpv.x + (ii + 1) * xplus * gameManager.block_size;
						pv.z = bpv.z + (ii + 1) * zplus * gameManager.block_size;
						blockobj.transform.position = pv;
					}
				}
			}

			//FIRIINGBLOCKS

			//SHOWBLOCKS
			if (skill.firing == 2 || (skill.firing == 1 && skill.getDistance(hero) == 0)) {
				// For ASKILL-SELFCRASH the square centres on the last active character of type
				// ROBOT, if there is one, instead of on the hero.
				if(skill.getID() == "ASKILL-SELFCRASH"){
					for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
						if(gameManager.playData.activechardata[i].getType() == "ROBOT"){
							hero = gameManager.playData.activechardata[i];
						}
					}
				}
				// Firing mode 2, or mode 1 with zero skill distance, fills a square of side 2r + 1
				// around the centre, so r = 1 gives 9 blocks.
				for (int i = skill.getRange(hero) * -1; i < skill.getRange(hero) + 1; i++) {
					for (int ii = skill.getRange(hero) * -1; ii < skill.getRange(hero) + 1; ii++) {
						GameObject blockobj = Instantiate(RangeBlock);
						blockobj.transform.SetParent (Squareobj2.transform);
						Vector3 pv = hero.getLink3DObj().transform.position;
						pv.y = 0.5f;
						pv.x += i * gameManager.block_size;
						pv.z += ii * gameManager.block_size;
						blockobj.transform.position = pv;
					}
				}
			}

			// Teleportation marks one tile two steps ahead in the facing direction; diagonal
			// facings move two steps on both axes.
			if (skill.getID() == "ASKILL-TELEPORTATION") {
				int x = 0;
				int z = 0;
				if(hero.getDirect () == DIRECT.NORTH){
					z+=2;
				}else if(hero.getDirect () == DIRECT.NORTHEAST){
					x+=2;
					z+=2;
				}else if(hero.getDirect () == DIRECT.EAST){
					x+=2;
				}else if(hero.getDirect () == DIRECT.SOUTHEAST){
					x+=2;
					z-=2;
				}else if(hero.getDirect () == DIRECT.SOUTH){
					z-=2;
				}else if(hero.getDirect () == DIRECT.SOUTHWEST){
					x-=2;
					z-=2;
				}else if(hero.getDirect () == DIRECT.WEST){
					x-=2;
				}else if(hero.getDirect () == DIRECT.NORTHWEST){
					x-=2;
					z+=2;
				}
				GameObject blockobj = Instantiate(RangeBlock);
				blockobj.transform.SetParent (Squareobj2.transform);
				Vector3 pv = hero.getLink3DObj().transform.position;
				pv.y = 0.5f;
				pv.x += x * gameManager.block_size;
				pv.z += z * gameManager.block_size;
				blockobj.transform.position = pv;
			}
			// Backstep marks one tile one step behind the facing direction.
			if (skill.getID() == "ASKILL-BACKSTEP") {
                int x = 0;
                int z = 0;
                if(hero.getDirect () == DIRECT.NORTH){
					z-=1;
				}else if(hero.getDirect () == DIRECT.NORTHEAST){
					x-=1;
					z-=1;
				}else if(hero.getDirect () == DIRECT.EAST){
					x-=1;
				}else if(hero.getDirect () == DIRECT.SOUTHEAST){
					x-=1;
					z+=1;
				}else if(hero.getDirect () == DIRECT.SOUTH){
					z+=1;
				}else if(hero.getDirect () == DIRECT.SOUTHWEST){
					x+=1;
					z+=1;
				}else if(hero.getDirect () == DIRECT.WEST){
					x+=1;
				}else if(hero.getDirect () == DIRECT.NORTHWEST){
					x+=1;
					z-=1;
				}
                GameObject blockobj = Instantiate(RangeBlock);
				blockobj.transform.SetParent (Squareobj2.transform);
				Vector3 pv = hero.getLink3DObj().transform.position;
				pv.y = 0.5f;
				pv.x += x * gameManager.block_size;
				pv.z += z * gameManager.block_size;
				blockobj.transform.position = pv;
			}

            //SHOWBLOCKS
        }
	}
}
