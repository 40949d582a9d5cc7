/*
 * Holds one ability's data, loaded elsewhere, and turns it into what the UI shows: icon, localized
 * name, and per-slot skill color, label, equipment sprite and info. The per-slot methods share one
 * pattern: a slot index past the end of skill gives a neutral result, otherwise the skill ID is
 * resolved through dataManager.findSkillDB. getNeedGold prices the next level from a character's
 * two level dictionaries.
 */
using UnityEngine;
using System;
public class AbilityData {
	public string id;
	public int lv;
	public string icon;
	public string[] name;
	public string[] skill;
	public AbilityData()
	{

	}
	public string getID() { return this.id; }
	public Sprite getIcon()
    {
		// Resources.Load returns null for a missing asset, so an unknown icon name falls back to
		// the backclear sprite.
		Sprite data = Resources.Load<Sprite>("Image/IconAbility/" + this.icon);
		if (data == null)
			return Resources.Load<Sprite>("Image/backclear");
		else
			return data;
	}
	public string getName()
    {
		// The current language value indexes the name array, so name needs an entry for every
		// language index in use.
		return this.name[gameManager.systemData.language];
	}
	public Color getNameColor(int no)
    {
		// A slot index at or past the skill count has no skill, so white is returned.
		if(no >= this.skill.Length)
        {
			return Color.white;
		}
		else
        {
			SkillData sdb = dataManager.findSkillDB(this.skill[no]);
			Color color = Color.white;

			//스킬타입에 따른 색상 표시
			if (sdb.getID().IndexOf("ASKILL-") > -1) color = gameManager.color_activeskill;
			if (sdb.getID().IndexOf("USKILL-") > -1) color = gameManager.color_uniqueskill;
			if (sdb.getID().IndexOf("PSKILL-") > -1) color = gameManager.color_passiveskill;
			if (sdb.getID().IndexOf("TSKILL-") > -1) color = gameManager.color_technicalskill;
			if (sdb.getID().IndexOf("CSKILL-") > -1) color = gameManager.color_criticalskill;
			return color;
		}
	}
	public string getNameskill(int no, bool istype = true)
	{
		if (no >= this.skill.Length)
		{
			return string.Empty;
		}
		else
		{
			SkillData sdb = dataManager.findSkillDB(this.skill[no]);
			string temp = string.Empty;

			//스킬 타입을 나타낸다. (액티브스킬, 유니크스킬, 패시브스킬, 테크니컬스킬, 크리티컬스킬)
			if (istype)
			{
				// The type label is put straight before the skill name with no separator; with
				// istype false only the name is returned.
				if (sdb.getID().IndexOf("ASKILL-") > -1) temp = dataManager.findLocalText("skill_active");
				if (sdb.getID().IndexOf("USKILL-") > -1) temp = dataManager.findLocalText("skill_unique");
				if (sdb.getID().IndexOf("PSKILL-") > -1) temp = dataManager.findLocalText("skill_passive");
				if (sdb.getID().IndexOf("TSKILL-") > -1) temp = dataManager.findLocalText("skill_technical");
				if (sdb.getID().IndexOf("CSKILL-") > -1) temp = dataManager.findLocalText("skill_critical");
			}
			return temp + sdb.getName();
		}
	}
	public Sprite getNeedequip(int no)
    {
		if (no >= this.skill.Length)
		{
			return null;
		}
		else
		{
			SkillData sdb = dataManager.findSkillDB(this.skill[no]);
			// The skill's equip value names a sprite under Image/ETC/.
			return Resources.Load<Sprite>("Image/ETC/" + sdb.equip);
		}
	}
	public string getInfo(int no)
    {
		if (no >= this.skill.Length)
		{
			return string.Empty;
		}
		else
		{
			SkillData sdb = dataManager.findSkillDB(this.skill[no]);
			return sdb.getInfo();
		}
	}
	public int getNeedGold(CharData chardata)
    {
		int abilitylv = 0;
		// TryGetValue gives 0 when the ability is absent, so an unlearned ability counts as level
		// 0.
		chardata.abilitydata.TryGetValue(this.id, out abilitylv);
		int abilitiedlv = 0;
		chardata.abilitieddata.TryGetValue(this.id, out abilitiedlv);

		// The price is a per-level base times this.lv, and the base drops to a tenth when
		// abilitiedlv is above the current level; for lv 2 at level 1, abilitiedlv 3 costs
		// 500*2=1000, otherwise 5000*2=10000.
		if (abilitylv == 0)
		{
			if (abilitiedlv > 0)
				return 100 * this.lv;
			else
				return 1000 * this.lv;
		}
		else if (abilitylv == 1)
		{
			if (abilitiedlv > 1)
				return 500 * this.lv;
			else
				return 5000 * this.lv;
		}
		else if (abilitylv == 2)
		{
			if (abilitiedlv > 2)
				return 3000 * this.lv;
			else
				return 30000 * this.lv;
		}
		else if (abilitylv == 3)
		{
			if (abilitiedlv > 3)
				return 10000 * this.lv;
			else
				return 100000 * this.lv;
		}
		else if (abilitylv == 4)
		{
			if (abilitiedlv > 4)
				return 30000 * this.lv;
			else
				return 300000 * this.lv;
		}
		else if (abilitylv == 5)
		{
			// Level 5, and any level not handled above, returns -1 instead of a price.
			return -1;
		}
		return -1;
	}
}
