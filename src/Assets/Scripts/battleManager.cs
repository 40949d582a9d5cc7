/*
 * Resolves a character's skill use in a grid dungeon battle. attackMelee or attackIndirect pick
 * the attack skill of an equipped weapon. useSkill raises that skill's stats from equipment,
 * gathers the characters it reaches (by a line trace, a square around points, or the whole active
 * list), then runs every attack and every effect type against them. Results are packed as ShowData
 * into one NumData per attack and queued on the caster's effect data. Map moves, camera changes
 * and animations run as coroutines started during or at the end of useSkill, and they write into
 * the same cached character grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the character grid cached from the sibling dungeonManager and two flags that useSkill
/// reads; the grid is indexed [x, y].
/// </summary>
public class battleManager : MonoBehaviour
{
	private void Start()
	{
	}

	public void init()
	{
	}

	/// <summary>
	/// Stores the attack skill of the item in equipment slot 0 on the character with setUseSkill
	/// and marks the action as a normal attack. The attack itself is not run here; useSkill reads
	/// the character's use skill through getUseSkill.
	/// </summary>
	public void attackMelee(CharData chardata)
	{
		this.normalattack = true;
		ItemData equipItem = chardata.getEquipItem(0);
		SkillData skillData = dataManager.findSkillDB(equipItem.getAtSkill());
		chardata.setUseSkill(skillData);
	}

	/// <summary>
	/// Same as attackMelee, but the skill comes from the item in equipment slot 1.
	/// </summary>
	public void attackIndirect(CharData chardata)
	{
		this.normalattack = true;
		ItemData equipItem = chardata.getEquipItem(1);
		SkillData skillData = dataManager.findSkillDB(equipItem.getAtSkill());
		chardata.setUseSkill(skillData);
	}

	public void useItem()
	{
	}

	/// <summary>
	/// Runs the character's current use skill, and the order of steps matters. First the skill's
	/// stats are raised by equipment. Then targets are gathered by firing mode: 0 is a line, 1 is a
	/// line then a square around each character the line hit, 2 is a square around the caster, and
	/// 3 is every active character. Then each of num attacks applies both skill slots to each
	/// target. Last, the chest unlock and motion coroutines start. The SkillData object from
	/// getUseSkill is changed in place.
	/// </summary>
	public void useSkill(CharData chardata)
	{
		// landChars holds only characters the line trace hit, plus robots from ASKILL-SELFCRASH;
		// it feeds the firing 1 squares and the bullet animation. hitChars holds every character
		// that receives the skill's effects.
		List<CharData> landChars = new List<CharData>();
		SkillData useSkill = chardata.getUseSkill();
		// One start and one end point per parallel line: side 1 gives three lines at offsets -1, 0
		// and 1, so the arrays get 2 * side + 1 slots.
		Vector3[] startPos = new Vector3[useSkill.side * 2 + 1];
		Vector3[] targetPos = new Vector3[useSkill.side * 2 + 1];
		ItemData equipItem = chardata.getEquipItem(0);
		// A skill has two effect slots, 0 and 1. A chemical attack in either slot gains 10 power
		// per REACTION level of the slot 0 item, so level 2 adds 20.
		for (int i = 0; i < 2; i++)
		{
			if (useSkill.getSkillType(i) == "CHEMICAL-AT")
			{
				useSkill.setPower1(i, useSkill.getPower1(i, chardata) + equipItem.getModifyLevel("REACTION") * 10);
			}
		}
		// reflect 0 takes weapon bonuses from equipment slot 0 and critical rate 1; reflect 1
		// below uses slot 1 and critical rate 2. The bonuses are added into the skill, so the
		// range, pierce, hit count and attributes used later already include them.
		if (useSkill.reflect == 0)
		{
			equipItem = chardata.getEquipItem(0);
			useSkill.drainhp += equipItem.getModifyLevel("DRAINLIFE");
			useSkill.drainsp += equipItem.getModifyLevel("DRAINENERGY");
			useSkill.setDistance(useSkill.getDistance(chardata) + equipItem.getDistance(chardata));
			useSkill.sting += equipItem.getSting(chardata);
			useSkill.ch += chardata.getChRate1();
			useSkill.miss = equipItem.getMiss();
			useSkill.drainhp += equipItem.drainhp;
			useSkill.drainsp += equipItem.drainsp;
			// Extra weapon attacks add hits beyond the first: a skill with num 1 and an item with
			// 3 attacks ends with num 3, so the attack loop below runs three times.
			useSkill.num += equipItem.getAtNum(chardata) - 1;
			useSkill.addrate = equipItem.addrate;
			for (int j = 0; j < useSkill.attribute.Length; j++)
			{
				useSkill.attribute[j] += equipItem.getAttribute(chardata, j, "AT");
			}
			// A non-empty equipment slot 4 id is looked up in the bag, and that item's attack
			// attributes are added on top of the weapon's.
			if (chardata.equipment[4] != string.Empty)
			{
				equipItem = gameManager.playData.findBagItemData(chardata.equipment[4]);
				for (int k = 0; k < useSkill.attribute.Length; k++)
				{
					useSkill.attribute[k] += equipItem.getAttribute(chardata, k, "AT");
				}
			}
		}
		// The indirect slot adds range, pierce, critical rate, miss, hit count, follow-up rate and
		// attributes, but no drain values.
		if (useSkill.reflect == 1)
		{
			equipItem = chardata.getEquipItem(1);
			useSkill.setDistance(useSkill.getDistance(chardata) + equipItem.getDistance(chardata));
			useSkill.sting += equipItem.getSting(chardata);
			useSkill.ch += chardata.getChRate2();
			useSkill.miss = equipItem.getMiss();
			useSkill.num += equipItem.getAtNum(chardata) - 1;
			useSkill.addrate = equipItem.addrate;
			for (int l = 0; l < useSkill.attribute.Length; l++)
			{
				useSkill.attribute[l] += equipItem.getAttribute(chardata, l, "AT");
			}
			if (chardata.equipment[4] != string.Empty)
			{
				equipItem = gameManager.playData.findBagItemData(chardata.equipment[4]);
				for (int m = 0; m < useSkill.attribute.Length; m++)
				{
					useSkill.attribute[m] += equipItem.getAttribute(chardata, m, "AT");
				}
			}
			if (useSkill.bullet == string.Empty)
			{
				useSkill.bullet = equipItem.bullet;
			}
		}
		// Only a skill whose first type is REMOTEUNLOCK searches the traced cells for a
		// CHEST-RANDOM event. The flag is set again on every call.
		if (useSkill.getSkillType(0) == "REMOTEUNLOCK")
		{
			this.ischestcheck = true;
		}
		else
		{
			this.ischestcheck = false;
		}
		// The grid is refreshed from dungeonManager on each use. The tracing, the blast splash and
		// the move coroutines all read or write it.
		this.matrixCharObj = base.GetComponent<dungeonManager>().matrixCharObj;
		List<CharData> hitChars = new List<CharData>();
		EventData chestEvent = null;
		// A ROBOT skill starts the target list with the hero data, so the effect loop has one
		// entry to run on. The duplicate check below keeps the hero from being added twice.
		if (useSkill.getSkillType(0) == "ROBOT")
		{
			hitChars.Add(gameManager.playData.getHeroData());
		}
		// ASKILL-SELFCRASH drops every active ROBOT-type character to 1 HP and adds it to both
		// lists before any tracing.
		if (useSkill.getID() == "ASKILL-SELFCRASH")
		{
			for (int n = 0; n < gameManager.playData.activechardata.Count; n++)
			{
				if (gameManager.playData.activechardata[n].getType() == "ROBOT")
				{
					gameManager.playData.activechardata[n].setHp(1);
					hitChars.Add(gameManager.playData.activechardata[n]);
					landChars.Add(gameManager.playData.activechardata[n]);
				}
			}
		}
		// Line trace for firing modes 0 and 1. Every cell of a block x block caster is tried as an
		// origin, with x growing to the right and y going downward. Once any line from one origin
		// cell hits a target, the remaining origin cells are skipped.
		if (useSkill.firing == 0 || useSkill.firing == 1)
		{
			Vector2 directway = gameManager.getDirectway(chardata.getDirect());
			bool found = false;
			for (int blockX = 0; blockX < chardata.block; blockX++)
			{
				for (int blockY = 0; blockY < chardata.block; blockY++)
				{
					if (!found)
					{
						// lineIndex restarts at 0 for every origin cell, so a later origin cell
						// overwrites the start and end points stored by an earlier one.
						int lineIndex = 0;
						int sideStart = useSkill.side * -1;
						int sideEnd = useSkill.side + 1;
						// Each offset shifts the origin sideways from the facing: along x for
						// north and south, along y for east and west. For diagonal facings, the x
						// shift applies when sideStart is negative and the y shift when it is
						// positive.
						for (int offset = sideStart; offset < sideEnd; offset++)
						{
							bool stopped = false;
							bool blocked = false;
							// pierce is how many extra characters the line may pass through. With
							// sting 1, the first hit lowers it to 0 and the second hit stops the
							// line.
							int pierce = useSkill.sting;
							int targetX = 0;
							int targetY = 0;
							int originX = chardata.getLocationX() + blockX;
							int originY = chardata.getLocationY() - blockY;
							if (chardata.getDirect() == DIRECT.NORTH)
							{
								originX += offset;
							}
							if (chardata.getDirect() == DIRECT.NORTHEAST)
							{
								if (sideStart < 0)
								{
									originX += offset;
								}
								if (sideStart > 0)
								{
									originY -= offset;
								}
							}
							if (chardata.getDirect() == DIRECT.EAST)
							{
								originY += offset;
							}
							if (chardata.getDirect() == DIRECT.SOUTHEAST)
							{
								if (sideStart < 0)
								{
									originX -= offset;
								}
								if (sideStart > 0)
								{
									originY -= offset;
								}
							}
							if (chardata.getDirect() == DIRECT.SOUTH)
							{
								originX += offset;
							}
							if (chardata.getDirect() == DIRECT.SOUTHWEST)
							{
								if (sideStart < 0)
								{
									originX += offset;
								}
								if (sideStart > 0)
								{
									originY -= offset;
								}
							}
							if (chardata.getDirect() == DIRECT.WEST)
							{
								originY += offset;
							}
							if (chardata.getDirect() == DIRECT.NORTHWEST)
							{
								if (sideStart < 0)
								{
									originX += offset;
								}
								if (sideStart > 0)
								{
									originY += offset;
								}
							}
							// Points are stored in world units by scaling grid cells by
							// block_size, with grid y on the world z axis.
							startPos[lineIndex] = new Vector3(originX * gameManager.block_size, 0f, originY * gameManager.block_size);
							// Steps run from 1 to the skill's distance along the facing vector.
							// Once the line is stopped or blocked, the remaining steps do nothing,
							// so targetPos keeps the last cell reached.
							for (int step = 1; step < useSkill.getDistance(chardata) + 1; step++)
							{
								targetX = originX + step * (int)directway.x;
								targetY = originY + step * (int)directway.y;
								if (!stopped && !blocked)
								{
									// For a diagonal step, the two cells beside the corner are
									// checked for walls: moving north-east checks (x-1, y) and (x,
									// y-1) of the target cell. For straight moves, both checks
									// land on the target cell itself.
									int wallX1 = targetX;
									int wallY1 = targetY;
									int wallX2 = targetX;
									int wallY2 = targetY;
									if (chardata.getDirect() == DIRECT.NORTHEAST)
									{
										wallX1--;
										wallY2--;
									}
									if (chardata.getDirect() == DIRECT.SOUTHEAST)
									{
										wallX1--;
										wallY2++;
									}
									if (chardata.getDirect() == DIRECT.SOUTHWEST)
									{
										wallX1++;
										wallY2++;
									}
									if (chardata.getDirect() == DIRECT.NORTHWEST)
									{
										wallX1++;
										wallY2--;
									}
									// The end point is updated before the bounds and wall tests,
									// so a line that leaves the map or meets a wall still ends on
									// that cell.
									targetPos[lineIndex] = new Vector3(targetX * gameManager.block_size, 0f, targetY * gameManager.block_size);
									// Cells outside 0..map_size-1 skip the hit and chest tests,
									// which keeps the grid and map lookups in range.
									if (!blocked && targetX < gameManager.map_size && targetX > -1 && targetY < gameManager.map_size && targetY > -1)
									{
										// A map status of "B" on either checked cell blocks this
										// line from here on, including the current cell.
										if (base.GetComponent<dungeonManager>().getMapStatus(wallX1, wallY1) == "B" || base.GetComponent<dungeonManager>().getMapStatus(wallX2, wallY2) == "B")
										{
											blocked = true;
										}
										// The caster is never hit by its own line.
										if (this.matrixCharObj[targetX, targetY] != null && chardata != this.matrixCharObj[targetX, targetY] && !blocked)
										{
											// Target filters compare the caster's hostility value
											// with the candidate's team number. noteam matches
											// that team or team 0; team matches any other non-zero
											// team; noenemy matches any team but that one; enemy
											// matches only that team; all matches everyone. The
											// square and global modes repeat the same rules.
											bool isTarget = false;
											if (useSkill.target == "noteam")
											{
												if (chardata.getHostility() == this.matrixCharObj[targetX, targetY].getTeamNo() || this.matrixCharObj[targetX, targetY].getTeamNo() == 0)
												{
													isTarget = true;
												}
											}
											if (useSkill.target == "team" && chardata.getHostility() != this.matrixCharObj[targetX, targetY].getTeamNo() && this.matrixCharObj[targetX, targetY].getTeamNo() != 0)
											{
												isTarget = true;
											}
											if (useSkill.target == "noenemy" && chardata.getHostility() != this.matrixCharObj[targetX, targetY].getTeamNo())
											{
												isTarget = true;
											}
											if (useSkill.target == "enemy" && chardata.getHostility() == this.matrixCharObj[targetX, targetY].getTeamNo())
											{
												isTarget = true;
											}
											if (useSkill.target == "all")
											{
												isTarget = true;
											}
											// A character already in hitChars, compared by number,
											// is not added again, even when several lines or
											// origin cells cross it.
											if (isTarget)
											{
												for (int k = 0; k < hitChars.Count; k++)
												{
													if (hitChars[k].getNo() == this.matrixCharObj[targetX, targetY].getNo())
													{
														isTarget = false;
													}
												}
											}
											if (isTarget)
											{
												startPos[lineIndex] = new Vector3(originX * gameManager.block_size, 0f, originY * gameManager.block_size);
												hitChars.Add(this.matrixCharObj[targetX, targetY]);
												landChars.Add(this.matrixCharObj[targetX, targetY]);
												// When the line stops, its end point moves to the
												// hit character's 3D position, so the projectile
												// ends on the model rather than the cell.
												if (pierce != 0)
												{
													pierce--;
												}
												else
												{
													stopped = true;
													targetPos[lineIndex] = this.matrixCharObj[targetX, targetY].getLink3DObj().transform.position;
												}
												// found ends tracing from the other origin cells of
												// a large caster, but not the remaining lines and
												// steps of the current origin.
												found = true;
											}
										}
										// Only the first CHEST-RANDOM event along any line is
										// kept. Cells are checked whether or not they hold a
										// character.
										if (this.ischestcheck && chestEvent == null)
										{
											EventData mapEvent = base.GetComponent<dungeonManager>().getMapEvent(targetX, targetY, chardata.getDirect(), 0, 0);
											if (mapEvent != null && mapEvent.eventid == "CHEST-RANDOM")
											{
												chestEvent = mapEvent;
											}
										}
									}
								}
							}
							lineIndex++;
						}
					}
				}
			}
		}
		// Square mode: firing 1 centres a square on each character the line hit, and firing 2
		// centres one on the caster. With firing 1 and no line hits there are no centres, so
		// nothing is added.
		if (useSkill.firing == 1 || useSkill.firing == 2)
		{
			List<CharData> centers = new List<CharData>();
			if (useSkill.firing == 1)
			{
				centers = landChars;
			}
			if (useSkill.firing == 2)
			{
				centers.Add(chardata);
			}
			for (int centerIndex = 0; centerIndex < centers.Count; centerIndex++)
			{
				// The square spans range cells each way, grows by the caster's block - 1 toward +x
				// and -y, and is clamped to the map. Example: centre (5, 5), range 1 and block 2
				// give x 4..7 and y 3..6.
				int minX = centers[centerIndex].getLocationX() - useSkill.getRange(chardata);
				if (minX < 0)
				{
					minX = 0;
				}
				int maxX = centers[centerIndex].getLocationX() + useSkill.getRange(chardata) + (chardata.block - 1);
				if (maxX >= gameManager.map_size)
				{
					maxX = gameManager.map_size - 1;
				}
				int minY = centers[centerIndex].getLocationY() - useSkill.getRange(chardata) - (chardata.block - 1);
				if (minY < 0)
				{
					minY = 0;
				}
				int maxY = centers[centerIndex].getLocationY() + useSkill.getRange(chardata);
				if (maxY >= gameManager.map_size)
				{
					maxY = gameManager.map_size - 1;
				}
				for (int x = minX; x <= maxX; x++)
				{
					for (int y = minY; y <= maxY; y++)
					{
						// With firing 1, the centre character is excluded because the line already
						// hit it. With firing 2, the caster at the centre is included if the
						// target filter allows it.
						if (this.matrixCharObj[x, y] != null && (useSkill.firing == 2 || centers[centerIndex] != this.matrixCharObj[x, y]))
						{
							bool isTarget = false;
							if (useSkill.target == "noteam")
							{
								if (chardata.getHostility() == this.matrixCharObj[x, y].getTeamNo() || this.matrixCharObj[x, y].getTeamNo() == 0)
								{
									isTarget = true;
								}
							}
							if (useSkill.target == "team" && chardata.getHostility() != this.matrixCharObj[x, y].getTeamNo() && this.matrixCharObj[x, y].getTeamNo() != 0)
							{
								isTarget = true;
							}
							if (useSkill.target == "noenemy" && chardata.getHostility() != this.matrixCharObj[x, y].getTeamNo())
							{
								isTarget = true;
							}
							if (useSkill.target == "enemy" && chardata.getHostility() == this.matrixCharObj[x, y].getTeamNo())
							{
								isTarget = true;
							}
							if (useSkill.target == "all")
							{
								isTarget = true;
							}
							if (isTarget)
							{
								for (int k = 0; k < hitChars.Count; k++)
								{
									if (hitChars[k].getNo() == this.matrixCharObj[x, y].getNo())
									{
										isTarget = false;
									}
								}
							}
							if (isTarget)
							{
								hitChars.Add(this.matrixCharObj[x, y]);
							}
						}
						// Chest events are checked on every cell of the square, empty ones
						// included.
						if (this.ischestcheck && chestEvent == null)
						{
							EventData mapEvent = base.GetComponent<dungeonManager>().getMapEvent(x, y, chardata.getDirect(), 0, 0);
							if (mapEvent != null && mapEvent.eventid == "CHEST-RANDOM")
							{
								chestEvent = mapEvent;
							}
						}
					}
				}
			}
		}
		// Global mode adds every active character that passes the target filter, in active list
		// order.
		if (useSkill.firing == 3)
		{
			for (int charIndex = 0; charIndex < gameManager.playData.activechardata.Count; charIndex++)
			{
				bool isTarget = false;
				if (useSkill.target == "noteam")
				{
					if (chardata.getHostility() == gameManager.playData.activechardata[charIndex].getTeamNo() || gameManager.playData.activechardata[charIndex].getTeamNo() == 0)
					{
						isTarget = true;
					}
				}
				if (useSkill.target == "team" && chardata.getHostility() != gameManager.playData.activechardata[charIndex].getTeamNo() && gameManager.playData.activechardata[charIndex].getTeamNo() != 0)
				{
					isTarget = true;
				}
				if (useSkill.target == "noenemy" && chardata.getHostility() != gameManager.playData.activechardata[charIndex].getTeamNo())
				{
					isTarget = true;
				}
				if (useSkill.target == "enemy" && chardata.getHostility() == gameManager.playData.activechardata[charIndex].getTeamNo())
				{
					isTarget = true;
				}
				if (useSkill.target == "all")
				{
					isTarget = true;
				}
				if (isTarget)
				{
					for (int k = 0; k < hitChars.Count; k++)
					{
						if (hitChars[k].getNo() == gameManager.playData.activechardata[charIndex].getNo())
						{
							isTarget = false;
						}
					}
				}
				if (isTarget)
				{
					hitChars.Add(gameManager.playData.activechardata[charIndex]);
				}
			}
		}
		// totalDamage and totalCounter sum the damage dealt and the counter damage taken across
		// all attacks and targets.
		bool hasSelfEffect = false;
		int totalDamage = 0;
		int totalCounter = 0;
		// One pass per hit of the skill. Each pass gathers its ShowData entries in its own
		// NumData, which is queued on the caster only when it is not empty.
		for (int attackCount = 0; attackCount < useSkill.num; attackCount++)
		{
			NumData numData = new NumData();
			int damage = 0;
			int spirit = 0;
			int counterDamage = 0;
			int drainHp = 0;
			int drainSp = 0;
			int result = 0;
			string message = string.Empty;
			string hitsound = string.Empty;
			// Slot 0 is applied to every target before slot 1 starts.
			for (int skillIndex = 0; skillIndex < 2; skillIndex++)
			{
				for (int targetIndex = 0; targetIndex < hitChars.Count; targetIndex++)
				{
					// Per-target outcome fields are cleared here. damage and spirit are declared
					// per attack instead, so they keep the value last assigned until a later step
					// overwrites them.
					result = 0;
					message = string.Empty;
					hitsound = string.Empty;
					counterDamage = 0;
					drainHp = 0;
					drainSp = 0;
					// For the hero's normal attacks, the first target becomes the hero's
					// remembered target number.
					if (targetIndex == 0 && chardata.getID() == "Hero" && this.normalattack)
					{
						chardata.targetno = hitChars[targetIndex].getNo();
					}
					// Slot 0 applies on every attack, but slot 1 only on the first. Extra hits
					// from num therefore repeat the main effect but not the secondary one.
					if (skillIndex == 0 || attackCount == 0)
					{
						int weakpoint = 0;
						// Damage path shared by melee, indirect and chemical attacks: base power,
						// critical roll, defence, multipliers, then miss, guard and avoid checks.
						// After that come follow-up scaling and a ±10% spread, then side effects
						// such as ailments, counters and drain.
						if (useSkill.getSkillType(skillIndex) == "MELEE-AT" || useSkill.getSkillType(skillIndex) == "INDIRECT-AT" || useSkill.getSkillType(skillIndex) == "CHEMICAL-AT")
						{
							// On the very first hit, the weapon's hit effect and sound fill any
							// the skill left empty. hitimage2 keeps the skill's own image from
							// before that fill.
							if (targetIndex == 0 && attackCount == 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT")
							{
								ItemData meleeItem = chardata.getEquipItem(0);
								useSkill.hitimage2 = useSkill.hitimage;
								if (useSkill.hitimage == string.Empty)
								{
									useSkill.hitimage = meleeItem.ateffect;
								}
								if (useSkill.hitse == string.Empty)
								{
									useSkill.hitse = meleeItem.atse;
								}
							}
							if (targetIndex == 0 && attackCount == 0 && useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
							{
								ItemData indirectItem = chardata.getEquipItem(1);
								useSkill.hitimage2 = useSkill.hitimage;
								if (useSkill.hitimage == string.Empty)
								{
									useSkill.hitimage = indirectItem.ateffect;
								}
								if (useSkill.hitse == string.Empty)
								{
									useSkill.hitse = indirectItem.atse;
								}
							}
							hitChars[targetIndex].setIsAttacked(true);
							string directTarget = this.getDirectTarget(chardata, hitChars[targetIndex]);
							// Attributes are copied per target, because fire, electric and blast
							// weapons move element 0 into another slot for this hit only.
							int[] attributes = new int[useSkill.attribute.Length];
							for (int k = 0; k < useSkill.attribute.Length; k++)
							{
								attributes[k] = useSkill.attribute[k];
							}
							int power = 0;
							if (useSkill.getSkillType(skillIndex) == "MELEE-AT")
							{
								// Power is a percentage of the attack stat: atk1 60 with power1
								// 150 gives 90.
								power = (int)(chardata.getAtk1() * (useSkill.getPower1(skillIndex, chardata) / 100f));
							}
							if (useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
							{
								power = (int)(chardata.getAtk2() * (useSkill.getPower1(skillIndex, chardata) / 100f));
								// With BOW, indirect power grows 20% per cell of the larger axis
								// distance. Power 100 against a target 3 cells across and 1 down
								// becomes 160.
								if (chardata.getAbilityRongrange("BOW"))
								{
									int distX = Mathf.Abs(chardata.getLocationX() - hitChars[targetIndex].getLocationX());
									int distY = Mathf.Abs(chardata.getLocationY() - hitChars[targetIndex].getLocationY());
									if (distX >= distY)
									{
										power = (int)(power * (1f + distX * 0.2f));
									}
									else
									{
										power = (int)(power * (1f + distY * 0.2f));
									}
								}
							}
							if (useSkill.getSkillType(skillIndex) == "CHEMICAL-AT")
							{
								// Chemical power adds the intelligence stat to the skill power,
								// then scales by the inteligence ability multiplier.
								power = chardata.getInt(-1, null) + useSkill.getPower1(skillIndex, chardata);
								power = (int)(power * chardata.getAbilityInteligence());
							}
							// Critical chances are per mille. Dex, the skill's ch (already raised
							// by the weapon's critical rate) and the aiming ability each get a
							// separate roll, and any success makes a critical. true_critical
							// forces one, and chemical attacks never crit.
							bool isCritical = false;
							if (gameManager.true_critical)
							{
								isCritical = true;
							}
							else if (UnityEngine.Random.Range(0, 1000) < chardata.getDex(-1, null))
							{
								isCritical = true;
							}
							if (UnityEngine.Random.Range(0, 1000) < useSkill.ch)
							{
								isCritical = true;
							}
							if (UnityEngine.Random.Range(0, 1000) < chardata.getAbilityAiming())
							{
								isCritical = true;
							}
							if (useSkill.getSkillType(skillIndex) == "CHEMICAL-AT")
							{
								isCritical = false;
							}
							// The critical multiplier is the sum of anatomy, the weapon's critical
							// bonus for the attack kind, and fullswing, starting from 0. Values of
							// 1.0, 0.5 and 0 multiply power by 1.5.
							float criticalRate = 0f;
							if (isCritical)
							{
								result = 1;
								criticalRate += chardata.getAbilityAnatomy();
								if (useSkill.getSkillType(skillIndex) == "MELEE-AT")
								{
									criticalRate += chardata.getAch1();
								}
								if (useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
								{
									criticalRate += chardata.getAch2();
								}
								criticalRate += chardata.getAbilityFullswing();
								power = (int)(power * criticalRate);
							}
							if (result == 1)
							{
								if (useSkill.getSkillType(skillIndex) == "MELEE-AT" || useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
								{
									// On a critical melee or indirect hit, fire or electric
									// weapons add the intelligence stat, scale by the inteligence
									// multiplier, and move element 0 into slot 1 or slot 3. With
									// both, fire takes the attribute and electric sets the message
									// and sound.
									if (chardata.getAbilityFireweapon() || chardata.getAbilityElectricweapon())
									{
										power += chardata.getInt(-1, null);
										power = (int)(power * chardata.getAbilityInteligence());
										if (chardata.getAbilityFireweapon())
										{
											attributes[1] += attributes[0];
											attributes[0] = 0;
											message = "fire";
											hitsound = "fire";
										}
										if (chardata.getAbilityElectricweapon())
										{
											attributes[3] += attributes[0];
											attributes[0] = 0;
											message = "energy";
											hitsound = "energy";
										}
									}
								}
								if (useSkill.getSkillType(skillIndex) == "MELEE-AT" || useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
								{
									// A blast weapon replaces power with intelligence plus skill
									// power, times the inteligence multiplier. It also strikes the
									// eight cells around the target: characters there whose team
									// matches the caster's hostility take that power after their
									// attribute rate and a ±10% spread. They are not added to
									// hitChars, so they get no ShowData entry here.
									if (chardata.getAbilityBlastweapon())
									{
										int blastPower = chardata.getInt(-1, null) + useSkill.getPower1(skillIndex, chardata);
										blastPower = (int)(blastPower * chardata.getAbilityInteligence());
										attributes[1] += attributes[0];
										attributes[0] = 0;
										message = "fire";
										hitsound = "fire";
										power = blastPower;
										for (int dx = -1; dx < 2; dx++)
										{
											for (int dy = -1; dy < 2; dy++)
											{
												if (dx != 0 || dy != 0)
												{
													int blastX = hitChars[targetIndex].getLocationX() + dx;
													int blastY = hitChars[targetIndex].getLocationY() + dy;
													if (blastX >= 0 && blastX < gameManager.map_size && blastY >= 0 && blastY < gameManager.map_size && this.matrixCharObj[blastX, blastY] != null && chardata.getHostility() == this.matrixCharObj[blastX, blastY].getTeamNo())
													{
														CharData blastChar = this.matrixCharObj[blastX, blastY];
														blastChar.setIsAttacked(true);
														int blastDamage = blastPower;
														AttributeData blastAttribute = blastChar.getResultAttribute(attributes);
														blastDamage = (int)(blastDamage * blastAttribute.attributerate);
														blastDamage = (int)UnityEngine.Random.Range(blastDamage * 0.9f, blastDamage * 1.1f);
														blastChar.setBeforeDamage(blastDamage);
														blastChar.setHp(this.matrixCharObj[blastX, blastY].getHp() - blastDamage);
														blastChar.setLastattacker(chardata);
														blastChar.setIsDamage(true);
													}
												}
											}
										}
									}
								}
							}
							// Defence cuts 1% per mt point, so mt 30 leaves 70% of the power. With
							// the REBAR status on the target, the factor is capped at 0.1.
							float mt = 1f - hitChars[targetIndex].getMt() * 0.01f;
							if (mt > 0.1f && hitChars[targetIndex].getStatusLevel("REBAR") > 0)
							{
								mt = 0.1f;
							}
							// The target's attribute result scales power, and sets weakpoint to 1
							// for a weakness or -1 otherwise for the display.
							AttributeData resultAttribute = hitChars[targetIndex].getResultAttribute(attributes);
							power = (int)(power * resultAttribute.attributerate);
							if (resultAttribute.isweak)
							{
								weakpoint = 1;
							}
							else
							{
								weakpoint = -1;
							}
							// Only non-critical melee and indirect hits pass through defence and
							// the target's mtup multiplier; criticals and chemical attacks keep
							// full power.
							if (result != 1 && useSkill.getSkillType(skillIndex) != "CHEMICAL-AT")
							{
								damage = (int)(power * mt);
								damage = (int)(damage * hitChars[targetIndex].getAbilityMtup());
								if (damage < 0)
								{
									damage = 0;
								}
							}
							else
							{
								damage = power;
							}
							// The remaining multipliers stack in order: fightingspirits (not
							// chemical), DRUM status ×1.5, backstab ×1.5 from the side or ×2 from
							// behind, twohand when equipment slots 1 and 2 are both empty, then
							// biology.
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT")
							{
								damage = (int)(damage * chardata.getAbilityFightingspirits());
							}
							if (chardata.getStatusLevel("DRUM") > 0)
							{
								damage = (int)(damage * 1.5f);
							}
							if (chardata.getAbilityBackstab() && directTarget == "SIDE")
							{
								damage = (int)(damage * 1.5f);
							}
							if (chardata.getAbilityBackstab() && directTarget == "BACK")
							{
								damage = (int)(damage * 2f);
							}
							if (chardata.equipment[1] == string.Empty && chardata.equipment[2] == string.Empty)
							{
								damage = (int)(damage * chardata.getAbilityTwohand());
							}
							damage = (int)(damage * chardata.getAbilityBiology());
							if (damage < 0)
							{
								damage = 0;
							}
							// Miss checks skip criticals and chemical attacks. First comes the
							// skill's miss percent, then a 50% roll under the caster's SMOKE
							// status, then a 50% roll when weather is 4. Each one sets result -1.
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && result != 1 && UnityEngine.Random.Range(0, 100) < useSkill.miss)
							{
								result = -1;
								damage = 0;
							}
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && result != 1 && chardata.getStatusLevel("SMOKE") > 0)
							{
								int smokeRate = 50;
								if (UnityEngine.Random.Range(0, 100) < smokeRate)
								{
									result = -1;
									damage = 0;
								}
							}
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && result != 1 && gameManager.playData.weather == 4)
							{
								int snowRate = 50;
								if (UnityEngine.Random.Range(0, 100) < snowRate)
								{
									result = -1;
									damage = 0;
								}
							}
							// Guard is skipped only by criticals. dfRate is halved from the side
							// unless the target has wall; from behind it is halved with wall and
							// zero without. A guard can overwrite an earlier -1 with -2.
							int guardRate = hitChars[targetIndex].getDfRate();
							if (directTarget == "SIDE" && !hitChars[targetIndex].getAbilityWall())
							{
								guardRate /= 2;
							}
							if (directTarget == "BACK")
							{
								if (hitChars[targetIndex].getAbilityWall())
								{
									guardRate /= 2;
								}
								else
								{
									guardRate = 0;
								}
							}
							if (result != 1 && UnityEngine.Random.Range(0, 100) < guardRate)
							{
								result = -2;
								damage = 0;
							}
							// Avoid rate is halved from the side and zero from behind. The roll
							// skips criticals and chemical attacks and sets -3.
							int avoidRate = hitChars[targetIndex].getAvRate();
							if (directTarget == "SIDE")
							{
								avoidRate /= 2;
							}
							if (directTarget == "BACK")
							{
								avoidRate = 0;
							}
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && result != 1 && UnityEngine.Random.Range(0, 100) < avoidRate)
							{
								result = -3;
								damage = 0;
							}
							// true_miss overrides everything, criticals included.
							if (gameManager.true_miss)
							{
								result = -1;
								damage = 0;
							}
							// Follow-up hits deal a percentage of the damage: addrate 50 with
							// ADDATTACK level 2 gives 56%.
							if (attackCount > 0)
							{
								damage = (int)(damage * ((useSkill.addrate + chardata.getModifyLevel("ADDATTACK", string.Empty) * 3) * 0.01f));
							}
							// The ±10% spread comes after all checks, so a zeroed hit stays 0.
							// Then HP is lowered by the final value and the caster is recorded as
							// last attacker.
							damage = (int)UnityEngine.Random.Range(damage * 0.9f, damage * 1.1f);
							hitChars[targetIndex].setBeforeDamage(damage);
							hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() - damage);
							hitChars[targetIndex].setLastattacker(chardata);
							// Critical extras: slaughter on a melee weapon tries a KILL status and
							// marks result 3 when that returns death. Rapidreading advances the
							// target's CT.
							if (result == 1)
							{
								int killResult = 0;
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && chardata.getAbilitySlaughter(chardata.getEquipItem(0)))
								{
									killResult = hitChars[targetIndex].attackStatus("KILL", 100, 5, 1, chardata);
								}
								if (killResult == (int)Type.STATUS.DEATH)
								{
									result = 3;
								}
								if (chardata.getAblitityRapidreading() > 0)
								{
									hitChars[targetIndex].progressCT(chardata.getAblitityRapidreading());
								}
							}
							// Weapon-trick ailments roll only on the first attack that deals
							// damage, each with a dex percent chance unless true_technical is set.
							if (attackCount == 0 && damage > 0)
							{
								if (chardata.getAbilityPoisonattack() && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("POISON", 100, 10, 1, chardata);
								}
								if (chardata.getAbilityParalysisAttack() && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("PARALYSIS", 100, 5, 1, chardata);
								}
							}
							if (attackCount == 0 && damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT")
							{
								if (chardata.getAbilityStanhammer(chardata.getEquipItem(0)) && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("SWOON", 100, 1, 1, chardata);
								}
								if (chardata.getAbilityStingfishing(chardata.getEquipItem(0)) && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("TOPPLE", 100, 5, 1, chardata);
								}
								if (chardata.getAbilityCrashtrap() && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("SOFTENING", 100, 5, 1, chardata);
								}
								if (chardata.getAbilityDiscord() && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("WEAKENING", 100, 5, 1, chardata);
								}
								if (chardata.getAbilitySmokeTric() && (gameManager.true_technical || UnityEngine.Random.Range(0, 100) < chardata.getDex(-1, null)))
								{
									hitChars[targetIndex].attackStatus("SMOKE", 100, 1, 1, chardata);
								}
							}
							// Reflection returns damage / (11 - level) to the caster on indirect
							// hits: 100 damage returns 10 at level 1 and 100 at level 10.
							if (useSkill.getSkillType(skillIndex) == "INDIRECT-AT" && damage > 0 && hitChars[targetIndex].getModifyLevel("REFLECTION", string.Empty) > 0)
							{
								counterDamage = damage / (11 - hitChars[targetIndex].getModifyLevel("REFLECTION", string.Empty));
								totalCounter += counterDamage;
								chardata.setHp(chardata.getHp() - counterDamage);
							}
							// Target reactions and drain are skipped for chemical attacks and
							// while the caster is paralysed.
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && chardata.getStatusLevel("PARALYSIS") == 0)
							{
								// The counter ability returns half of melee damage, and the
								// COUNTER modify level returns damage / (11 - level). Stanbody and
								// acousticecho give the caster SWOON or CONFUSION.
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getAbilityCounter())
								{
									counterDamage = damage / 2;
									totalCounter += counterDamage;
									chardata.setHp(chardata.getHp() - counterDamage);
								}
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getAbilityStanbody())
								{
									chardata.attackStatus("SWOON", 100, 2, 1, null);
								}
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getAbilityAcousticecho())
								{
									chardata.attackStatus("CONFUSION", 100, 2, 1, null);
								}
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getModifyLevel("COUNTER", string.Empty) > 0)
								{
									counterDamage = damage / (11 - hitChars[targetIndex].getModifyLevel("COUNTER", string.Empty));
									totalCounter += counterDamage;
									chardata.setHp(chardata.getHp() - counterDamage);
								}
								// Drain happens only on slot 0 with damage. It takes the skill's
								// drain values (already including the weapon's), and on melee adds
								// level × isdrain and damage × forestpower.
								if (skillIndex == 0 && damage > 0)
								{
									drainHp += useSkill.drainhp;
									drainSp += useSkill.drainsp;
									if (useSkill.getSkillType(skillIndex) == "MELEE-AT")
									{
										if (chardata.isdrain > 0)
										{
											drainHp += chardata.getLevel() * chardata.isdrain;
										}
										if (chardata.getAbilityForestpower() > 0f)
										{
											drainHp += (int)(damage * chardata.getAbilityForestpower());
										}
									}
									if (drainHp > 0)
									{
										chardata.setHp(chardata.getHp() + drainHp);
									}
									if (damage > 0 && drainSp > 0)
									{
										chardata.setSp(chardata.getSp() + drainSp);
									}
								}
								// Ailments from abilities and modify levels roll only on the first
								// attack. The second attackStatus argument is 70 for abilities,
								// and 50 + 10 × level for modify levels, so 80 at level 3.
								if (attackCount == 0)
								{
									if (damage > 0 && chardata.getAbiiltyPoisonAttack() > 0)
									{
										hitChars[targetIndex].attackStatus("POISON", 70, 5, chardata.getAbiiltyPoisonAttack(), null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-PARALYSISATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("PARALYSIS", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-BLUNTINGATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("BLUNTING", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-TOPPLEATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("TOPPLE", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-SWOONATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("SWOON", 70, 2, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-CONFUSIONATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("CONFUSION", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-SLEEPATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("SLEEP", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-WEAKENINGATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("WEAKENING", 70, 5, 1, null);
									}
									if (damage > 0 && chardata.getAbilityLevel("ABILITY-SOFTENINGATTACK") > 0)
									{
										hitChars[targetIndex].attackStatus("SOFTENING", 70, 5, 1, null);
									}
									if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getAbilityLevel("ABILITY-SLEEPBODY") > 0)
									{
										chardata.attackStatus("SLEEP", 70, 5, 1, null);
									}
									if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getAbilityLevel("ABILITY-WEAKENINGBODY") > 0)
									{
										chardata.attackStatus("WEAKENING", 70, 5, 1, null);
									}
									// SCREAM gives the struck target 1 SP per melee hit, when a
									// roll of 0..9 falls below its level.
									if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getModifyLevel("SCREAM", string.Empty) > 0 && UnityEngine.Random.Range(0, 10) < hitChars[targetIndex].getModifyLevel("SCREAM", string.Empty))
									{
										hitChars[targetIndex].setSp(hitChars[targetIndex].getSp() + 1);
									}
									// POISON through SWOON modify levels are read for this slot's
									// skill type; BLUNTING and SMOKE are read with no type.
									int poisonModifyLevel = chardata.getModifyLevel("POISON", useSkill.getSkillType(skillIndex));
									if (damage > 0 && poisonModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("POISON", 50 + poisonModifyLevel * 10, 5, 1, null);
									}
									int toppleModifyLevel = chardata.getModifyLevel("TOPPLE", useSkill.getSkillType(skillIndex));
									if (damage > 0 && toppleModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("TOPPLE", 50 + toppleModifyLevel * 10, 2, 1, null);
									}
									int paralysisModifyLevel = chardata.getModifyLevel("PARALYSIS", useSkill.getSkillType(skillIndex));
									if (damage > 0 && paralysisModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("PARALYSIS", 50 + paralysisModifyLevel * 10, 5, 1, null);
									}
									int weakeningModifyLevel = chardata.getModifyLevel("WEAKENING", useSkill.getSkillType(skillIndex));
									if (damage > 0 && weakeningModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("WEAKENING", 50 + weakeningModifyLevel * 10, 5, 1, null);
									}
									int softeningModifyLevel = chardata.getModifyLevel("SOFTENING", useSkill.getSkillType(skillIndex));
									if (damage > 0 && softeningModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("SOFTENING", 50 + softeningModifyLevel * 10, 5, 1, null);
									}
									int swoonModifyLevel = chardata.getModifyLevel("SWOON", useSkill.getSkillType(skillIndex));
									if (damage > 0 && swoonModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("SWOON", 50 + swoonModifyLevel * 10, 2, 1, null);
									}
									int bluntingModifyLevel = chardata.getModifyLevel("BLUNTING", string.Empty);
									if (damage > 0 && bluntingModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("BLUNTING", 50 + bluntingModifyLevel * 10, 5, 1, null);
									}
									int smokeModifyLevel = chardata.getModifyLevel("SMOKE", string.Empty);
									if (damage > 0 && smokeModifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("SMOKE", 50 + smokeModifyLevel * 10, 5, 1, null);
									}
								}
							}
						}
						// DYING leaves the target at 1 HP and reports the HP removed as damage.
						if (useSkill.getSkillType(skillIndex) == "DYING")
						{
							hitChars[targetIndex].setIsAttacked(true);
							damage = hitChars[targetIndex].getHp() - 1;
							hitChars[targetIndex].setHp(1);
							hitChars[targetIndex].setIsAttacked(true);
						}
						// CREATEITEM adds the item named by power3 to the bag once for every
						// target and reports result 2.
						if (useSkill.getSkillType(skillIndex) == "CREATEITEM")
						{
							hitChars[targetIndex].setIsAttacked(true);
							result = 2;
							ItemData itemData = dataManager.findItemDB(useSkill.getPower3(skillIndex));
							itemData.init(1, 1);
							gameManager.playData.addBagItemData(itemData, true);
						}
						if (useSkill.getSkillType(skillIndex) == "CURE")
						{
							hitChars[targetIndex].setIsAttacked(true);
							hitChars[targetIndex].resetStatus("CURE");
						}
						// showResult turns false when a heal type does not fit the target's kind,
						// which drops that target's ShowData.
						bool showResult = true;
						// Healing is power1 times healing, times veterinary for PET targets, plus
						// twice the intelligence stat, then ±10%. power1 50, healing 1.0 and
						// intelligence 10 give 70, shown as damage -70 to mark a heal.
						if (useSkill.getSkillType(skillIndex) == "RECOVERY")
						{
							if (hitChars[targetIndex].getType() != "ROBOT")
							{
								int heal = useSkill.power1[skillIndex];
								heal = (int)(heal * chardata.getAbilityHealing());
								if (hitChars[targetIndex].getType() == "PET")
								{
									heal = (int)(heal * chardata.getAbilityVeterinary());
								}
								heal += chardata.getInt(-1, null) * 2;
								heal = (int)UnityEngine.Random.Range(heal * 0.9f, heal * 1.1f);
								damage = heal * -1;
								hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() + heal);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						// Item heals use power1 with only the ±10% spread, with no caster bonus,
						// and skip ROBOT targets.
						if (useSkill.getSkillType(skillIndex) == "ITEMRECOVERY")
						{
							if (hitChars[targetIndex].getType() != "ROBOT")
							{
								int itemHeal = useSkill.power1[skillIndex];
								itemHeal = (int)UnityEngine.Random.Range(itemHeal * 0.9f, itemHeal * 1.1f);
								damage = itemHeal * -1;
								hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() + itemHeal);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						if (useSkill.getSkillType(skillIndex) == "ITEMSPIRIT")
						{
							if (hitChars[targetIndex].getType() != "ROBOT")
							{
								int spiritValue = useSkill.power1[skillIndex];
								spiritValue = (int)UnityEngine.Random.Range(spiritValue * 0.9f, spiritValue * 1.1f);
								spirit = spiritValue * -1;
								hitChars[targetIndex].setSp(hitChars[targetIndex].getSp() + spiritValue);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						// REPAIR heals only ROBOT targets, by power1 percent of max HP: max 200
						// and power1 25 give 50 before the spread.
						if (useSkill.getSkillType(skillIndex) == "REPAIR")
						{
							if (hitChars[targetIndex].getType() == "ROBOT")
							{
								int repair = (int)(hitChars[targetIndex].getMaxHp() * (useSkill.power1[skillIndex] * 0.01f));
								repair = (int)UnityEngine.Random.Range(repair * 0.9f, repair * 1.1f);
								damage = repair * -1;
								hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() + repair);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						// STATUS-UP runs only from slot 0. HIDING succeeds when a 0..99 roll falls
						// below power1 plus hidingrate, lasts power2 plus hidingturn, and clears
						// targetno on every active character that was targeting the caster. Other
						// statuses always apply.
						if (useSkill.getSkillType(skillIndex) == "STATUS-UP" && skillIndex == 0)
						{
							int statusResult = 0;
							if (useSkill.getPower3(skillIndex) == "HIDING")
							{
								int hidingRate = useSkill.getPower1(skillIndex, chardata) + chardata.getAbilityHidingrate();
								if (UnityEngine.Random.Range(0, 100) < hidingRate)
								{
									hitChars[targetIndex].setStatus(useSkill.power3[skillIndex], useSkill.power2[skillIndex] + chardata.getAbilityHidingturn(), 1);
									statusResult = 2;
									hitChars[targetIndex].hidingturn = 1;
									for (int n = 0; n < gameManager.playData.activechardata.Count; n++)
									{
										if (gameManager.playData.activechardata[n].targetno == chardata.no)
										{
											gameManager.playData.activechardata[n].targetno = -1;
										}
									}
								}
								else
								{
									statusResult = -1;
								}
							}
							else
							{
								hitChars[targetIndex].setStatus(useSkill.power3[skillIndex], useSkill.power2[skillIndex], 1);
								statusResult = 2;
							}
							hitChars[targetIndex].setIsAttacked(true);
							result = statusResult;
						}
						// STATUS-DOWN in slot 1 applies when slot 0 is not an attack type, or when
						// damage is above 0. Only slot 0 sets result, from the attackStatus return
						// value.
						if (useSkill.getSkillType(skillIndex) == "STATUS-DOWN")
						{
							int statusResult = 0;
							if (skillIndex == 0 || (useSkill.getSkillType(0) != "MELEE-AT" && useSkill.getSkillType(0) != "INDIRECT-AT" && useSkill.getSkillType(0) != "CHEMICAL-AT") || damage > 0)
							{
								statusResult = hitChars[targetIndex].attackStatus(useSkill.power3[skillIndex], useSkill.power1[skillIndex], useSkill.power2[skillIndex], 1, chardata);
							}
							if (skillIndex == 0)
							{
								hitChars[targetIndex].setIsAttacked(true);
								result = statusResult;
							}
						}
						if (useSkill.getSkillType(skillIndex) == "STATUS-CLEAR")
						{
							int statusResult = 2;
							hitChars[targetIndex].resetStatus("DEBILITY");
							if (skillIndex == 0)
							{
								hitChars[targetIndex].setIsAttacked(true);
								result = statusResult;
							}
						}
						// Food sets the food value from power1. ROTTENFOOD then gives the caster
						// one of nine ailments, since Random.Range(0, 9) returns 0..8.
						if (useSkill.getSkillType(skillIndex) == "FOOD" || useSkill.getSkillType(skillIndex) == "ROTTENFOOD")
						{
							int statusResult = 2;
							if (skillIndex == 0)
							{
								hitChars[targetIndex].setIsAttacked(true);
								result = statusResult;
							}
							gameManager.playData.setFood(useSkill.getPower1(skillIndex, chardata));
							if (chardata.getAbilityTonic())
							{
								chardata.setStatus("TONIC", 100, 1);
							}
							if (useSkill.getSkillType(skillIndex) == "ROTTENFOOD")
							{
								int rottenRoll = UnityEngine.Random.Range(0, 9);
								if (rottenRoll == 0)
								{
									chardata.attackStatus("SWOON", 200, 2, 1, null);
								}
								else if (rottenRoll == 1)
								{
									chardata.attackStatus("SLEEP", 200, 11, 1, null);
								}
								else if (rottenRoll == 2)
								{
									chardata.attackStatus("CONFUSION", 200, 11, 1, null);
								}
								else if (rottenRoll == 3)
								{
									chardata.attackStatus("SMOKE", 200, 21, 1, null);
								}
								else if (rottenRoll == 4)
								{
									chardata.attackStatus("WEAKENING", 200, 21, 1, null);
								}
								else if (rottenRoll == 5)
								{
									chardata.attackStatus("SOFTENING", 200, 21, 1, null);
								}
								else if (rottenRoll == 6)
								{
									chardata.attackStatus("BLUNTING", 200, 21, 1, null);
								}
								else if (rottenRoll == 7)
								{
									chardata.attackStatus("PARALYSIS", 200, 21, 1, null);
								}
								else if (rottenRoll == 8)
								{
									chardata.attackStatus("DEBILITY", 200, 21, 1, null);
								}
							}
						}
						// WEATHER overwrites the weather value with power2, which later miss
						// checks read.
						if (useSkill.getSkillType(skillIndex) == "WEATHER")
						{
							gameManager.playData.weather = useSkill.getPower2(skillIndex, chardata);
						}
						// Summoning needs the cell ahead to be passable (getIsOneStepOkNg returns
						// 1) and free of characters; otherwise it reports -1 on the caster.
						if (useSkill.getSkillType(skillIndex) == "ROBOT")
						{
							if (base.GetComponent<dungeonManager>().getIsOneStepOkNg(chardata, chardata.getDirect(), true, true, 1, 1) != 1 || base.GetComponent<dungeonManager>().getMatrixChardate(chardata, chardata.getDirect(), 1).Count != 0)
							{
								chardata.setIsAttacked(true);
								result = -1;
							}
							else
							{
								// The cell ahead: north is y + 1, east is x + 1, and diagonals
								// change both.
								int locationX = chardata.getLocationX();
								int locationY = chardata.getLocationY();
								if (chardata.getDirect() == DIRECT.NORTH)
								{
									locationY++;
								}
								if (chardata.getDirect() == DIRECT.NORTHEAST)
								{
									locationX++;
									locationY++;
								}
								if (chardata.getDirect() == DIRECT.EAST)
								{
									locationX++;
								}
								if (chardata.getDirect() == DIRECT.SOUTHEAST)
								{
									locationX++;
									locationY--;
								}
								if (chardata.getDirect() == DIRECT.SOUTH)
								{
									locationY--;
								}
								if (chardata.getDirect() == DIRECT.SOUTHWEST)
								{
									locationX--;
									locationY--;
								}
								if (chardata.getDirect() == DIRECT.WEST)
								{
									locationX--;
								}
								if (chardata.getDirect() == DIRECT.NORTHWEST)
								{
									locationX--;
									locationY++;
								}
								chardata.setIsAttacked(true);
								result = 2;
								CharData robot = chardata.getAbilityRobottype();
								robot.setType("ROBOT");
								robot.init(locationX, locationY, chardata.getDirect(), chardata.getAbilityRobotLevel());
								robot.isboot = false;
								robot.setLocationX(locationX);
								robot.setLocationY(locationY);
								// The robot goes in at index 1 of the active list and also joins
								// the team. Its object starts inactive, and it gets its own
								// ShowData entry.
								gameManager.playData.activechardata.Insert(1, robot);
								gameManager.playData.teamchardata.Add(robot);
								GameObject robotObj = base.GetComponent<dungeonManager>().instanceCharObj(robot);
								robotObj.SetActive(false);
								robot.setIsAttacked(true);
								ShowData showData = new ShowData();
								showData.chardata = robot;
								showData.damage = damage;
								showData.hitimage1 = useSkill.hitimage;
								showData.hitimage2 = useSkill.hitimage2;
								showData.criticalimage = message;
								showData.hitsound = hitsound;
								showData.criticalandmiss = result;
								numData.addShowdata(showData);
							}
						}
						// Teleport tries 1 to 5 cells ahead and takes the nearest empty cell that
						// is passable, or of kind 2 when the caster floats. The move itself runs
						// later in tereport while stoptime is set.
						if (useSkill.getSkillType(skillIndex) == "TELEPORTATION")
						{
							bool teleported = false;
							for (int distance = 1; distance < 6; distance++)
							{
								int oneStepOkNg = base.GetComponent<dungeonManager>().getIsOneStepOkNg(chardata, chardata.getDirect(), true, false, distance, 1);
								List<CharData> matrixChardate = base.GetComponent<dungeonManager>().getMatrixChardate(chardata, chardata.getDirect(), distance);
								if (oneStepOkNg == 1 || (oneStepOkNg == 2 && chardata.isFloat()))
								{
									if (matrixChardate.Count == 0)
									{
										int locationX = chardata.getLocationX();
										int locationY = chardata.getLocationY();
										if (chardata.getDirect() == DIRECT.NORTH)
										{
											locationY += distance;
										}
										if (chardata.getDirect() == DIRECT.NORTHEAST)
										{
											locationX += distance;
											locationY += distance;
										}
										if (chardata.getDirect() == DIRECT.EAST)
										{
											locationX += distance;
										}
										if (chardata.getDirect() == DIRECT.SOUTHEAST)
										{
											locationX += distance;
											locationY -= distance;
										}
										if (chardata.getDirect() == DIRECT.SOUTH)
										{
											locationY -= distance;
										}
										if (chardata.getDirect() == DIRECT.SOUTHWEST)
										{
											locationX -= distance;
											locationY -= distance;
										}
										if (chardata.getDirect() == DIRECT.WEST)
										{
											locationX -= distance;
										}
										if (chardata.getDirect() == DIRECT.NORTHWEST)
										{
											locationX -= distance;
											locationY += distance;
										}
										teleported = true;
										gameManager.playData.stoptime = 1;
										base.StartCoroutine(this.tereport(chardata, locationX, locationY));
										break;
									}
								}
							}
							if (!teleported)
							{
								chardata.setIsAttacked(true);
								result = -1;
							}
						}
						// The zoom flag is toggled at once; the camera is applied after a delay by
						// changecameraangle.
						if (useSkill.getSkillType(skillIndex) == "EAGLEEYE")
						{
							if (gameManager.playData.camerazoom)
							{
								gameManager.playData.camerazoom = false;
							}
							else
							{
								gameManager.playData.camerazoom = true;
							}
							base.StartCoroutine(this.changecameraangle());
						}
						// Backstep tests the cell behind using the opposite facing, then moves one
						// cell against the current facing through the same tereport coroutine.
						if (useSkill.getSkillType(skillIndex) == "BACKSTEP")
						{
							int backDirect = -1;
							if (chardata.getDirect() == DIRECT.NORTH)
							{
								backDirect = DIRECT.SOUTH;
							}
							else if (chardata.getDirect() == DIRECT.NORTHEAST)
							{
								backDirect = DIRECT.SOUTHWEST;
							}
							else if (chardata.getDirect() == DIRECT.EAST)
							{
								backDirect = DIRECT.WEST;
							}
							else if (chardata.getDirect() == DIRECT.SOUTHEAST)
							{
								backDirect = DIRECT.NORTHWEST;
							}
							else if (chardata.getDirect() == DIRECT.SOUTH)
							{
								backDirect = DIRECT.NORTH;
							}
							else if (chardata.getDirect() == DIRECT.SOUTHWEST)
							{
								backDirect = DIRECT.NORTHEAST;
							}
							else if (chardata.getDirect() == DIRECT.WEST)
							{
								backDirect = DIRECT.EAST;
							}
							else if (chardata.getDirect() == DIRECT.NORTHWEST)
							{
								backDirect = DIRECT.SOUTHEAST;
							}
							int oneStepOkNg = base.GetComponent<dungeonManager>().getIsOneStepOkNg(chardata, backDirect, true, false, 1, 1);
							List<CharData> matrixChardate = base.GetComponent<dungeonManager>().getMatrixChardate(chardata, backDirect, 1);
							if (oneStepOkNg == 1 || (oneStepOkNg == 2 && chardata.isFloat()))
							{
								if (matrixChardate.Count == 0)
								{
									int locationX = chardata.getLocationX();
									int locationY = chardata.getLocationY();
									if (chardata.getDirect() == DIRECT.NORTH)
									{
										locationY--;
									}
									if (chardata.getDirect() == DIRECT.NORTHEAST)
									{
										locationX--;
										locationY--;
									}
									if (chardata.getDirect() == DIRECT.EAST)
									{
										locationX--;
									}
									if (chardata.getDirect() == DIRECT.SOUTHEAST)
									{
										locationX--;
										locationY++;
									}
									if (chardata.getDirect() == DIRECT.SOUTH)
									{
										locationY++;
									}
									if (chardata.getDirect() == DIRECT.SOUTHWEST)
									{
										locationX++;
										locationY++;
									}
									if (chardata.getDirect() == DIRECT.WEST)
									{
										locationX++;
									}
									if (chardata.getDirect() == DIRECT.NORTHWEST)
									{
										locationX++;
										locationY--;
									}
									gameManager.playData.stoptime = 1;
									base.StartCoroutine(this.tereport(chardata, locationX, locationY));
								}
								else
								{
									chardata.setIsAttacked(true);
									result = -1;
								}
							}
							else
							{
								chardata.setIsAttacked(true);
								result = -1;
							}
						}
						if (useSkill.getSkillType(skillIndex) == "FLYING")
						{
							base.StartCoroutine(this.flying(chardata, useSkill));
						}
						if (useSkill.getSkillType(skillIndex) == "RETURN")
						{
							gameManager.mainManager.GetComponent<dungeonManager>().isreturn = true;
						}
						// With several targets, the last one processed wins the mark.
						if (useSkill.getSkillType(skillIndex) == "MARKING")
						{
							gameManager.playData.markingno = hitChars[targetIndex].getNo();
						}
						if (useSkill.getSkillType(skillIndex) == "HORMING")
						{
							gameManager.playData.hormingno = hitChars[targetIndex].getNo();
						}
						// Fires an event whose category is the slot's power3 string.
						if (useSkill.getSkillType(skillIndex) == "EVENT")
						{
							EventData eventData = new EventData();
							eventData.category = useSkill.power3[skillIndex];
							gameManager.mainManager.GetComponent<eventManager>().driveEvent(eventData);
						}
						// Slot 0 results become ShowData. Sound priority: the skill's hit sound
						// unless a weapon effect already set one, then critical when no message
						// was set, then avoid for -1 and -3 and guard for -2.
						if (skillIndex == 0 && showResult)
						{
							if (damage > 0)
							{
								hitChars[targetIndex].setIsDamage(true);
							}
							totalDamage += damage;
							if (hitsound == string.Empty)
							{
								hitsound = useSkill.hitse;
							}
							if (result == 1 && message == string.Empty)
							{
								message = "critical";
								hitsound = "critical";
							}
							if (result == -1 || result == -3)
							{
								hitsound = "avoid";
							}
							if (result == -2)
							{
								hitsound = "guard";
							}
							ShowData showData = new ShowData();
							showData.chardata = hitChars[targetIndex];
							showData.damage = damage;
							showData.weakpoint = weakpoint;
							showData.fromdirect = this.getFromDirect(hitChars[targetIndex], chardata);
							showData.hitimage1 = useSkill.hitimage;
							showData.hitimage2 = useSkill.hitimage2;
							showData.criticalimage = message;
							showData.hitsound = hitsound;
							showData.criticalandmiss = result;
							numData.addShowdata(showData);
							// A struck character on another team with no target takes the caster
							// as its target.
							if (hitChars[targetIndex].targetno == -1 && hitChars[targetIndex].getTeamNo() != chardata.getTeamNo())
							{
								hitChars[targetIndex].targetno = chardata.getNo();
							}
						}
						// CHARM adds a separate charm effect entry for the target when result is
						// 2.
						if (useSkill.getSkillType(skillIndex) == "CHARM" && result == 2)
						{
							hitChars[targetIndex].setIsAttacked(true);
							ShowData showData = new ShowData();
							showData.chardata = hitChars[targetIndex];
							showData.damage = 0;
							showData.hitimage1 = "charm";
							showData.hitimage2 = useSkill.hitimage2;
							showData.criticalimage = string.Empty;
							showData.hitsound = string.Empty;
							showData.criticalandmiss = 0;
							numData.addShowdata(showData);
						}
						// Counter damage and drain appear as separate entries on the caster, with
						// drain shown as a negative value.
						if (skillIndex == 0 && counterDamage > 0)
						{
							chardata.setIsAttacked(true);
							ShowData showData = new ShowData();
							showData.chardata = chardata;
							showData.damage = counterDamage;
							showData.hitimage1 = useSkill.hitimage;
							showData.hitimage2 = useSkill.hitimage2;
							showData.criticalimage = message;
							showData.hitsound = hitsound;
							showData.criticalandmiss = result;
							numData.addShowdata(showData);
						}
						if (skillIndex == 0 && drainHp > 0)
						{
							chardata.setIsAttacked(true);
							ShowData showData = new ShowData();
							showData.chardata = chardata;
							showData.damage = drainHp * -1;
							showData.fromdirect = this.getFromDirect(chardata, hitChars[targetIndex]);
							showData.hitimage1 = "drain";
							showData.hitimage2 = string.Empty;
							showData.criticalimage = string.Empty;
							showData.hitsound = string.Empty;
							showData.criticalandmiss = 0;
							numData.addShowdata(showData);
						}
						if (!hasSelfEffect)
						{
							if (counterDamage > 0 || drainHp > 0)
							{
								hasSelfEffect = true;
							}
						}
					}
				}
			}
			if (numData.showdatas.Count > 0)
			{
				chardata.getEffectdata().addChar(numData);
			}
		}
		// When a chest was found, its unlock event runs after a delay, and the first projectile's
		// end point moves to the chest object, found by name.
		if (chestEvent != null)
		{
			gameManager.playData.stoptime = 1;
			base.StartCoroutine(this.setRemoteunlock(chestEvent));
			targetPos[0] = GameObject.Find(chestEvent.obj + "(" + chestEvent.eventid + chestEvent.chestno + ")").transform.position;
		}
		// Animations start last, so they get the final start and end points and target lists.
		base.StartCoroutine(this.setMotionSkill(chardata, useSkill, startPos, targetPos, hitChars, landChars));
	}

	/// <summary>
	/// Applies the camera after a getWaitTime delay; camerazoom was already toggled by the EAGLEEYE
	/// branch.
	/// </summary>
	private IEnumerator changecameraangle()
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		soundManager.playSE("statusup");
		base.GetComponent<dungeonManager>().setCamera();
		yield break;
	}

	/// <summary>
	/// Moves a character after a delay. Its current grid cell is cleared, its location is set, and
	/// the player object's controller is reinitialised with the grid.
	/// </summary>
	private IEnumerator tereport(CharData chardata, int x, int y)
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		soundManager.playSE("teleport");
		this.matrixCharObj[chardata.getLocationX(), chardata.getLocationY()] = null;
		chardata.setLocationX(x);
		chardata.setLocationY(y);
		gameManager.mainManager.GetComponent<dungeonManager>().playerobj.GetComponent<ObjControler>().init(chardata, this.matrixCharObj);
		yield break;
	}

	/// <summary>
	/// Flies to the cell chosen by dungeonManager.setCharPosition, read before any wait. The steps
	/// are: jump, wait, clear every grid cell the block x block body occupied, move, reinitialise,
	/// land, and finally restore float mode.
	/// </summary>
	private IEnumerator flying(CharData chardata, SkillData skilldata)
	{
		dungeonManager dm = gameManager.mainManager.GetComponent<dungeonManager>();
		Vector2 pos = dm.setCharPosition(chardata, true);
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		chardata.getLink3DObj().GetComponent<ObjControler>().jump();
		soundManager.playSE(skilldata.prese);
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		for (int i = 0; i < chardata.block; i++)
		{
			for (int j = 0; j < chardata.block; j++)
			{
				this.matrixCharObj[chardata.getLocationX() + i, chardata.getLocationY() - j] = null;
			}
		}
		chardata.setLocationX((int)pos.x);
		chardata.setLocationY((int)pos.y);
		chardata.getLink3DObj().GetComponent<ObjControler>().init(chardata, this.matrixCharObj);
		chardata.getLink3DObj().GetComponent<ObjControler>().landing();
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		chardata.getLink3DObj().GetComponent<ObjControler>().setFloatmode(chardata.isFloat());
		yield break;
	}

	/// <summary>
	/// Runs the chest's own event after a 1.5 second base delay, so the unlock follows the skill
	/// animation.
	/// </summary>
	private IEnumerator setRemoteunlock(EventData hitevent)
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1.5f));
		base.GetComponent<eventManager>().driveEvent(hitevent);
		yield break;
	}

	/// <summary>
	/// Plays the skill visuals in order: the Boot prefab when startimage is set, then the fullimage
	/// prefab for two base seconds, then one caster motion chosen by effect. Prefabs are scaled by
	/// the caster's block and placed at its x and z. An empty effect plays nothing and decrements
	/// dungeonManager.attackcharnum here; effect names not listed do nothing.
	/// </summary>
	private IEnumerator setMotionSkill(CharData chardata, SkillData skilldata, Vector3[] startpos, Vector3[] targetpos, List<CharData> hitchar, List<CharData> landchar)
	{
		if (skilldata.startimage != string.Empty)
		{
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Effect/Boot"));
			Vector3 scale = obj.transform.localScale;
			scale.x *= chardata.block;
			scale.y *= chardata.block;
			scale.z *= chardata.block;
			obj.transform.localScale = scale;
			Vector3 charpos = chardata.getLink3DObj().transform.position;
			Vector3 pos = obj.transform.position;
			pos.x = charpos.x;
			pos.z = charpos.z;
			obj.transform.position = pos;
			if (skilldata.startse != string.Empty)
			{
				soundManager.playSE(skilldata.startse);
			}
			yield return new WaitForSeconds(gameManager.getWaitTime(1f));
			UnityEngine.Object.Destroy(obj);
		}
		if (skilldata.fullimage != string.Empty)
		{
			// The fullimage prefab may not exist; its sound and wait still run.
			GameObject prefabobj = Resources.Load<GameObject>("Prefab/Effect/" + skilldata.fullimage);
			GameObject obj = null;
			if (prefabobj != null)
			{
				obj = UnityEngine.Object.Instantiate<GameObject>(prefabobj);
				Vector3 scale = obj.transform.localScale;
				scale.x *= chardata.block;
				scale.y *= chardata.block;
				scale.z *= chardata.block;
				obj.transform.localScale = scale;
				Vector3 charpos = chardata.getLink3DObj().transform.position;
				Vector3 pos = obj.transform.position;
				pos.x = charpos.x;
				pos.z = charpos.z;
				obj.transform.position = pos;
			}
			if (skilldata.fullse != string.Empty)
			{
				soundManager.playSE(skilldata.fullse);
			}
			yield return new WaitForSeconds(gameManager.getWaitTime(2f));
			if (obj != null)
			{
				UnityEngine.Object.Destroy(obj);
			}
		}
		if (skilldata.effect == "melee")
		{
			soundManager.playSE(skilldata.prese);
			chardata.getLink3DObj().GetComponent<ObjControler>().moveMelee();
		}
		else if (skilldata.effect == "rolling")
		{
			soundManager.playSE(skilldata.prese);
			chardata.getLink3DObj().GetComponent<ObjControler>().moveRolling();
		}
		else if (skilldata.effect == "bullet")
		{
			soundManager.playSE(skilldata.prese);
			chardata.getLink3DObj().GetComponent<ObjControler>().moveIndirect(startpos, targetpos, skilldata.bullet, landchar);
		}
		else if (skilldata.effect == "fall")
		{
			// The pre-sound for fall plays only when something was hit.
			if (hitchar.Count > 0)
			{
				soundManager.playSE(skilldata.prese);
			}
			chardata.getLink3DObj().GetComponent<ObjControler>().moveFallObject(skilldata.bullet, hitchar);
		}
		else if (skilldata.effect == string.Empty)
		{
			gameManager.mainManager.GetComponent<dungeonManager>().attackcharnum--;
		}
		yield break;
	}

	/// <summary>
	/// Classifies an attack by facings alone, ignoring positions. A defender facing the same way as
	/// the attacker, or a direction adjacent to it, is BACK; a perpendicular one is SIDE; the rest
	/// are FRONT. Example: attacker NORTH against defender NORTHEAST gives BACK. An unlisted
	/// attacker facing returns an empty string, which guard and avoid treat like FRONT.
	/// </summary>
	private string getDirectTarget(CharData atchar, CharData dfchar)
	{
		if (atchar.getDirect() == DIRECT.NORTH)
		{
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.NORTHWEST)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.WEST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.SOUTH || dfchar.getDirect() == DIRECT.SOUTHEAST || dfchar.getDirect() == DIRECT.SOUTHWEST)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == DIRECT.NORTHEAST)
		{
			if (dfchar.getDirect() == DIRECT.NORTHWEST || dfchar.getDirect() == DIRECT.SOUTHEAST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.EAST)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == DIRECT.WEST || dfchar.getDirect() == DIRECT.SOUTH || dfchar.getDirect() == DIRECT.SOUTHWEST)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == DIRECT.EAST)
		{
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.SOUTH)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.SOUTHEAST)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == DIRECT.WEST || dfchar.getDirect() == DIRECT.SOUTHWEST || dfchar.getDirect() == DIRECT.NORTHWEST)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == DIRECT.SOUTHEAST)
		{
			if (dfchar.getDirect() == DIRECT.NORTHWEST || dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.WEST)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.SOUTHWEST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.SOUTHEAST || dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.SOUTH)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == DIRECT.SOUTH)
		{
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.NORTHWEST || dfchar.getDirect() == DIRECT.NORTHEAST)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.WEST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.SOUTH || dfchar.getDirect() == DIRECT.SOUTHEAST || dfchar.getDirect() == DIRECT.SOUTHWEST)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == DIRECT.SOUTHWEST)
		{
			if (dfchar.getDirect() == DIRECT.SOUTHEAST || dfchar.getDirect() == DIRECT.NORTHWEST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.EAST)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == DIRECT.SOUTHWEST || dfchar.getDirect() == DIRECT.WEST || dfchar.getDirect() == DIRECT.SOUTH)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == DIRECT.WEST)
		{
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.SOUTH)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.SOUTHEAST)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == DIRECT.WEST || dfchar.getDirect() == DIRECT.SOUTHWEST || dfchar.getDirect() == DIRECT.NORTHWEST)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == DIRECT.NORTHWEST)
		{
			if (dfchar.getDirect() == DIRECT.NORTHEAST || dfchar.getDirect() == DIRECT.SOUTHWEST)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == DIRECT.EAST || dfchar.getDirect() == DIRECT.SOUTHEAST || dfchar.getDirect() == DIRECT.SOUTH)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == DIRECT.NORTH || dfchar.getDirect() == DIRECT.WEST || dfchar.getDirect() == DIRECT.NORTHWEST)
			{
				return "BACK";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Direction from centerchar toward fromchar on the grid, with y growing north: fromchar at (3,
	/// 5) seen from (3, 2) is NORTH. Equal positions return -1. Used for the direction a hit or
	/// drain comes from.
	/// </summary>
	private int getFromDirect(CharData centerchar, CharData fromchar)
	{
		if (centerchar.getLocationX() == fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return DIRECT.NORTH;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return DIRECT.NORTHEAST;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() == fromchar.getLocationY())
		{
			return DIRECT.EAST;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return DIRECT.SOUTHEAST;
		}
		if (centerchar.getLocationX() == fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return DIRECT.SOUTH;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return DIRECT.SOUTHWEST;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() == fromchar.getLocationY())
		{
			return DIRECT.WEST;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return DIRECT.NORTHWEST;
		}
		return -1;
	}

	/// <summary>
	/// Character grid indexed [x, y], taken by reference from dungeonManager at the start of
	/// useSkill. Tracing reads it and the move coroutines write to it.
	/// </summary>
	private CharData[,] matrixCharObj;

	/// <summary>
	/// True only while the current skill's first type is REMOTEUNLOCK; it enables chest searching
	/// during target collection.
	/// </summary>
	private bool ischestcheck;

	/// <summary>
	/// Set by attackMelee and attackIndirect. While it is true, useSkill records the hero's first
	/// target; nothing in this class clears it.
	/// </summary>
	public bool normalattack;
}
