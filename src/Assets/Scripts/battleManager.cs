using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class battleManager : MonoBehaviour
{
	private void Start()
	{
	}

	public void init()
	{
	}

	public void attackMelee(CharData chardata)
	{
		this.normalattack = true;
		ItemData equipItem = chardata.getEquipItem(0);
		SkillData skillData = dataManager.findSkillDB(equipItem.getAtSkill());
		chardata.setUseSkill(skillData);
	}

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

	public void useSkill(CharData chardata)
	{
		List<CharData> landChars = new List<CharData>();
		SkillData useSkill = chardata.getUseSkill();
		Vector3[] startPos = new Vector3[useSkill.side * 2 + 1];
		Vector3[] targetPos = new Vector3[useSkill.side * 2 + 1];
		ItemData equipItem = chardata.getEquipItem(0);
		for (int i = 0; i < 2; i++)
		{
			if (useSkill.getSkillType(i) == "CHEMICAL-AT")
			{
				useSkill.setPower1(i, useSkill.getPower1(i, chardata) + equipItem.getModifyLevel("REACTION") * 10);
			}
		}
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
			useSkill.num += equipItem.getAtNum(chardata) - 1;
			useSkill.addrate = equipItem.addrate;
			for (int j = 0; j < useSkill.attribute.Length; j++)
			{
				useSkill.attribute[j] += equipItem.getAttribute(chardata, j, "AT");
			}
			if (chardata.equipment[4] != string.Empty)
			{
				equipItem = gameManager.playData.findBagItemData(chardata.equipment[4]);
				for (int k = 0; k < useSkill.attribute.Length; k++)
				{
					useSkill.attribute[k] += equipItem.getAttribute(chardata, k, "AT");
				}
			}
		}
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
		if (useSkill.getSkillType(0) == "REMOTEUNLOCK")
		{
			this.ischestcheck = true;
		}
		else
		{
			this.ischestcheck = false;
		}
		this.matrixCharObj = base.GetComponent<dungeonManager>().matrixCharObj;
		List<CharData> hitChars = new List<CharData>();
		EventData chestEvent = null;
		if (useSkill.getSkillType(0) == "ROBOT")
		{
			hitChars.Add(gameManager.playData.getHeroData());
		}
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
						int lineIndex = 0;
						int sideStart = useSkill.side * -1;
						int sideEnd = useSkill.side + 1;
						for (int offset = sideStart; offset < sideEnd; offset++)
						{
							bool stopped = false;
							bool blocked = false;
							int pierce = useSkill.sting;
							int targetX = 0;
							int targetY = 0;
							int originX = chardata.getLocationX() + blockX;
							int originY = chardata.getLocationY() - blockY;
							if (chardata.getDirect() == 0)
							{
								originX += offset;
							}
							if (chardata.getDirect() == 1)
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
							if (chardata.getDirect() == 2)
							{
								originY += offset;
							}
							if (chardata.getDirect() == 3)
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
							if (chardata.getDirect() == 4)
							{
								originX += offset;
							}
							if (chardata.getDirect() == 5)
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
							if (chardata.getDirect() == 6)
							{
								originY += offset;
							}
							if (chardata.getDirect() == 7)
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
							startPos[lineIndex] = new Vector3((float)originX * gameManager.block_size, 0f, (float)originY * gameManager.block_size);
							for (int step = 1; step < useSkill.getDistance(chardata) + 1; step++)
							{
								targetX = originX + step * (int)directway.x;
								targetY = originY + step * (int)directway.y;
								if (!stopped && !blocked)
								{
									int wallX1 = targetX;
									int wallY1 = targetY;
									int wallX2 = targetX;
									int wallY2 = targetY;
									if (chardata.getDirect() == 1)
									{
										wallX1--;
										wallY2--;
									}
									if (chardata.getDirect() == 3)
									{
										wallX1--;
										wallY2++;
									}
									if (chardata.getDirect() == 5)
									{
										wallX1++;
										wallY2++;
									}
									if (chardata.getDirect() == 7)
									{
										wallX1++;
										wallY2--;
									}
									targetPos[lineIndex] = new Vector3((float)targetX * gameManager.block_size, 0f, (float)targetY * gameManager.block_size);
									if (!blocked && targetX < gameManager.map_size && targetX > -1 && targetY < gameManager.map_size && targetY > -1)
									{
										if (base.GetComponent<dungeonManager>().getMapStatus(wallX1, wallY1) == "B" || base.GetComponent<dungeonManager>().getMapStatus(wallX2, wallY2) == "B")
										{
											blocked = true;
										}
										if (this.matrixCharObj[targetX, targetY] != null && chardata != this.matrixCharObj[targetX, targetY] && !blocked)
										{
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
												startPos[lineIndex] = new Vector3((float)originX * gameManager.block_size, 0f, (float)originY * gameManager.block_size);
												hitChars.Add(this.matrixCharObj[targetX, targetY]);
												landChars.Add(this.matrixCharObj[targetX, targetY]);
												if (pierce != 0)
												{
													pierce--;
												}
												else
												{
													stopped = true;
													targetPos[lineIndex] = this.matrixCharObj[targetX, targetY].getLink3DObj().transform.position;
												}
												found = true;
											}
										}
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
						if (this.ischestcheck && chestEvent == null)
						{
							EventData mapEvent2 = base.GetComponent<dungeonManager>().getMapEvent(x, y, chardata.getDirect(), 0, 0);
							if (mapEvent2 != null && mapEvent2.eventid == "CHEST-RANDOM")
							{
								chestEvent = mapEvent2;
							}
						}
					}
				}
			}
		}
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
		bool hasSelfEffect = false;
		int totalDamage = 0;
		int totalCounter = 0;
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
			for (int skillIndex = 0; skillIndex < 2; skillIndex++)
			{
				for (int targetIndex = 0; targetIndex < hitChars.Count; targetIndex++)
				{
					result = 0;
					message = string.Empty;
					hitsound = string.Empty;
					counterDamage = 0;
					drainHp = 0;
					drainSp = 0;
					if (targetIndex == 0 && chardata.getID() == "Hero" && this.normalattack)
					{
						chardata.targetno = hitChars[targetIndex].getNo();
					}
					if (skillIndex == 0 || attackCount == 0)
					{
						int weakpoint = 0;
						if (useSkill.getSkillType(skillIndex) == "MELEE-AT" || useSkill.getSkillType(skillIndex) == "INDIRECT-AT" || useSkill.getSkillType(skillIndex) == "CHEMICAL-AT")
						{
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
							int[] attributes = new int[useSkill.attribute.Length];
							for (int k = 0; k < useSkill.attribute.Length; k++)
							{
								attributes[k] = useSkill.attribute[k];
							}
							int power = 0;
							if (useSkill.getSkillType(skillIndex) == "MELEE-AT")
							{
								power = (int)((float)chardata.getAtk1() * (useSkill.getPower1(skillIndex, chardata) / 100f));
							}
							if (useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
							{
								power = (int)((float)chardata.getAtk2() * (useSkill.getPower1(skillIndex, chardata) / 100f));
								if (chardata.getAbilityRongrange("BOW"))
								{
									int distX = Mathf.Abs(chardata.getLocationX() - hitChars[targetIndex].getLocationX());
									int distY = Mathf.Abs(chardata.getLocationY() - hitChars[targetIndex].getLocationY());
									if (distX >= distY)
									{
										power = (int)((float)power * (1f + (float)distX * 0.2f));
									}
									else
									{
										power = (int)((float)power * (1f + (float)distY * 0.2f));
									}
								}
							}
							if (useSkill.getSkillType(skillIndex) == "CHEMICAL-AT")
							{
								power = chardata.getInt(-1, null) + useSkill.getPower1(skillIndex, chardata);
								power = (int)((float)power * chardata.getAbilityInteligence());
							}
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
								power = (int)((float)power * criticalRate);
							}
							if (result == 1)
							{
								if (useSkill.getSkillType(skillIndex) == "MELEE-AT" || useSkill.getSkillType(skillIndex) == "INDIRECT-AT")
								{
									if (chardata.getAbilityFireweapon() || chardata.getAbilityElectricweapon())
									{
										power += chardata.getInt(-1, null);
										power = (int)((float)power * chardata.getAbilityInteligence());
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
									if (chardata.getAbilityBlastweapon())
									{
										int blastPower = chardata.getInt(-1, null) + useSkill.getPower1(skillIndex, chardata);
										blastPower = (int)((float)blastPower * chardata.getAbilityInteligence());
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
														blastDamage = (int)((float)blastDamage * blastAttribute.attributerate);
														blastDamage = (int)UnityEngine.Random.Range((float)blastDamage * 0.9f, (float)blastDamage * 1.1f);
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
							float mt = 1f - (float)hitChars[targetIndex].getMt() * 0.01f;
							if (mt > 0.1f && hitChars[targetIndex].getStatusLevel("REBAR") > 0)
							{
								mt = 0.1f;
							}
							AttributeData resultAttribute = hitChars[targetIndex].getResultAttribute(attributes);
							power = (int)((float)power * resultAttribute.attributerate);
							if (resultAttribute.isweak)
							{
								weakpoint = 1;
							}
							else
							{
								weakpoint = -1;
							}
							if (result != 1 && useSkill.getSkillType(skillIndex) != "CHEMICAL-AT")
							{
								damage = (int)((float)power * mt);
								damage = (int)((float)damage * hitChars[targetIndex].getAbilityMtup());
								if (damage < 0)
								{
									damage = 0;
								}
							}
							else
							{
								damage = power;
							}
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT")
							{
								damage = (int)((float)damage * chardata.getAbilityFightingspirits());
							}
							if (chardata.getStatusLevel("DRUM") > 0)
							{
								damage = (int)((float)damage * 1.5f);
							}
							if (chardata.getAbilityBackstab() && directTarget == "SIDE")
							{
								damage = (int)((float)damage * 1.5f);
							}
							if (chardata.getAbilityBackstab() && directTarget == "BACK")
							{
								damage = (int)((float)damage * 2f);
							}
							if (chardata.equipment[1] == string.Empty && chardata.equipment[2] == string.Empty)
							{
								damage = (int)((float)damage * chardata.getAbilityTwohand());
							}
							damage = (int)((float)damage * chardata.getAbilityBiology());
							if (damage < 0)
							{
								damage = 0;
							}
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
							if (gameManager.true_miss)
							{
								result = -1;
								damage = 0;
							}
							if (attackCount > 0)
							{
								damage = (int)((float)damage * ((useSkill.addrate + chardata.getModifyLevel("ADDATTACK", string.Empty) * 3) * 0.01f));
							}
							damage = (int)UnityEngine.Random.Range((float)damage * 0.9f, (float)damage * 1.1f);
							hitChars[targetIndex].setBeforeDamage(damage);
							hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() - damage);
							hitChars[targetIndex].setLastattacker(chardata);
							if (result == 1)
							{
								int killResult = 0;
								if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && chardata.getAbilitySlaughter(chardata.getEquipItem(0)))
								{
									killResult = hitChars[targetIndex].attackStatus("KILL", 100, 5, 1, chardata);
								}
								if (killResult == 3)
								{
									result = 3;
								}
								if (chardata.getAblitityRapidreading() > 0)
								{
									hitChars[targetIndex].progressCT(chardata.getAblitityRapidreading());
								}
							}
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
							if (useSkill.getSkillType(skillIndex) == "INDIRECT-AT" && damage > 0 && hitChars[targetIndex].getModifyLevel("REFLECTION", string.Empty) > 0)
							{
								counterDamage = damage / (11 - hitChars[targetIndex].getModifyLevel("REFLECTION", string.Empty));
								totalCounter += counterDamage;
								chardata.setHp(chardata.getHp() - counterDamage);
							}
							if (useSkill.getSkillType(skillIndex) != "CHEMICAL-AT" && chardata.getStatusLevel("PARALYSIS") == 0)
							{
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
											drainHp += (int)((float)damage * chardata.getAbilityForestpower());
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
									if (damage > 0 && useSkill.getSkillType(skillIndex) == "MELEE-AT" && hitChars[targetIndex].getModifyLevel("SCREAM", string.Empty) > 0 && UnityEngine.Random.Range(0, 10) < hitChars[targetIndex].getModifyLevel("SCREAM", string.Empty))
									{
										hitChars[targetIndex].setSp(hitChars[targetIndex].getSp() + 1);
									}
									int modifyLevel = chardata.getModifyLevel("POISON", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel > 0)
									{
										hitChars[targetIndex].attackStatus("POISON", 50 + modifyLevel * 10, 5, 1, null);
									}
									int modifyLevel2 = chardata.getModifyLevel("TOPPLE", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel2 > 0)
									{
										hitChars[targetIndex].attackStatus("TOPPLE", 50 + modifyLevel2 * 10, 2, 1, null);
									}
									int modifyLevel3 = chardata.getModifyLevel("PARALYSIS", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel3 > 0)
									{
										hitChars[targetIndex].attackStatus("PARALYSIS", 50 + modifyLevel3 * 10, 5, 1, null);
									}
									int modifyLevel4 = chardata.getModifyLevel("WEAKENING", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel4 > 0)
									{
										hitChars[targetIndex].attackStatus("WEAKENING", 50 + modifyLevel4 * 10, 5, 1, null);
									}
									int modifyLevel5 = chardata.getModifyLevel("SOFTENING", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel5 > 0)
									{
										hitChars[targetIndex].attackStatus("SOFTENING", 50 + modifyLevel5 * 10, 5, 1, null);
									}
									int modifyLevel6 = chardata.getModifyLevel("SWOON", useSkill.getSkillType(skillIndex));
									if (damage > 0 && modifyLevel6 > 0)
									{
										hitChars[targetIndex].attackStatus("SWOON", 50 + modifyLevel6 * 10, 2, 1, null);
									}
									int modifyLevel7 = chardata.getModifyLevel("BLUNTING", string.Empty);
									if (damage > 0 && modifyLevel7 > 0)
									{
										hitChars[targetIndex].attackStatus("BLUNTING", 50 + modifyLevel7 * 10, 5, 1, null);
									}
									int modifyLevel8 = chardata.getModifyLevel("SMOKE", string.Empty);
									if (damage > 0 && modifyLevel8 > 0)
									{
										hitChars[targetIndex].attackStatus("SMOKE", 50 + modifyLevel8 * 10, 5, 1, null);
									}
								}
							}
						}
						if (useSkill.getSkillType(skillIndex) == "DYING")
						{
							hitChars[targetIndex].setIsAttacked(true);
							damage = hitChars[targetIndex].getHp() - 1;
							hitChars[targetIndex].setHp(1);
							hitChars[targetIndex].setIsAttacked(true);
						}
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
						bool showResult = true;
						if (useSkill.getSkillType(skillIndex) == "RECOVERY")
						{
							if (hitChars[targetIndex].getType() != "ROBOT")
							{
								int heal = useSkill.power1[skillIndex];
								heal = (int)((float)heal * chardata.getAbilityHealing());
								if (hitChars[targetIndex].getType() == "PET")
								{
									heal = (int)((float)heal * chardata.getAbilityVeterinary());
								}
								heal += chardata.getInt(-1, null) * 2;
								heal = (int)UnityEngine.Random.Range((float)heal * 0.9f, (float)heal * 1.1f);
								damage = heal * -1;
								hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() + heal);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						if (useSkill.getSkillType(skillIndex) == "ITEMRECOVERY")
						{
							if (hitChars[targetIndex].getType() != "ROBOT")
							{
								int itemHeal = useSkill.power1[skillIndex];
								itemHeal = (int)UnityEngine.Random.Range((float)itemHeal * 0.9f, (float)itemHeal * 1.1f);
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
								spiritValue = (int)UnityEngine.Random.Range((float)spiritValue * 0.9f, (float)spiritValue * 1.1f);
								spirit = spiritValue * -1;
								hitChars[targetIndex].setSp(hitChars[targetIndex].getSp() + spiritValue);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
						if (useSkill.getSkillType(skillIndex) == "REPAIR")
						{
							if (hitChars[targetIndex].getType() == "ROBOT")
							{
								int repair = (int)((float)hitChars[targetIndex].getMaxHp() * ((float)useSkill.power1[skillIndex] * 0.01f));
								repair = (int)UnityEngine.Random.Range((float)repair * 0.9f, (float)repair * 1.1f);
								damage = repair * -1;
								hitChars[targetIndex].setHp(hitChars[targetIndex].getHp() + repair);
								hitChars[targetIndex].setIsAttacked(true);
							}
							else
							{
								showResult = false;
							}
						}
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
						if (useSkill.getSkillType(skillIndex) == "WEATHER")
						{
							gameManager.playData.weather = useSkill.getPower2(skillIndex, chardata);
						}
						if (useSkill.getSkillType(skillIndex) == "ROBOT")
						{
							if (base.GetComponent<dungeonManager>().getIsOneStepOkNg(chardata, chardata.getDirect(), true, true, 1, 1) != 1 || base.GetComponent<dungeonManager>().getMatrixChardate(chardata, chardata.getDirect(), 1).Count != 0)
							{
								chardata.setIsAttacked(true);
								result = -1;
							}
							else
							{
								int locationX = chardata.getLocationX();
								int locationY = chardata.getLocationY();
								if (chardata.getDirect() == 0)
								{
									locationY++;
								}
								if (chardata.getDirect() == 1)
								{
									locationX++;
									locationY++;
								}
								if (chardata.getDirect() == 2)
								{
									locationX++;
								}
								if (chardata.getDirect() == 3)
								{
									locationX++;
									locationY--;
								}
								if (chardata.getDirect() == 4)
								{
									locationY--;
								}
								if (chardata.getDirect() == 5)
								{
									locationX--;
									locationY--;
								}
								if (chardata.getDirect() == 6)
								{
									locationX--;
								}
								if (chardata.getDirect() == 7)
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
										int locationX2 = chardata.getLocationX();
										int locationY2 = chardata.getLocationY();
										if (chardata.getDirect() == 0)
										{
											locationY2 += distance;
										}
										if (chardata.getDirect() == 1)
										{
											locationX2 += distance;
											locationY2 += distance;
										}
										if (chardata.getDirect() == 2)
										{
											locationX2 += distance;
										}
										if (chardata.getDirect() == 3)
										{
											locationX2 += distance;
											locationY2 -= distance;
										}
										if (chardata.getDirect() == 4)
										{
											locationY2 -= distance;
										}
										if (chardata.getDirect() == 5)
										{
											locationX2 -= distance;
											locationY2 -= distance;
										}
										if (chardata.getDirect() == 6)
										{
											locationX2 -= distance;
										}
										if (chardata.getDirect() == 7)
										{
											locationX2 -= distance;
											locationY2 += distance;
										}
										teleported = true;
										gameManager.playData.stoptime = 1;
										base.StartCoroutine(this.tereport(chardata, locationX2, locationY2));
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
						if (useSkill.getSkillType(skillIndex) == "BACKSTEP")
						{
							int backDirect = -1;
							if (chardata.getDirect() == 0)
							{
								backDirect = 4;
							}
							else if (chardata.getDirect() == 1)
							{
								backDirect = 5;
							}
							else if (chardata.getDirect() == 2)
							{
								backDirect = 6;
							}
							else if (chardata.getDirect() == 3)
							{
								backDirect = 7;
							}
							else if (chardata.getDirect() == 4)
							{
								backDirect = 0;
							}
							else if (chardata.getDirect() == 5)
							{
								backDirect = 1;
							}
							else if (chardata.getDirect() == 6)
							{
								backDirect = 2;
							}
							else if (chardata.getDirect() == 7)
							{
								backDirect = 3;
							}
							int oneStepOkNg2 = base.GetComponent<dungeonManager>().getIsOneStepOkNg(chardata, backDirect, true, false, 1, 1);
							List<CharData> matrixChardate2 = base.GetComponent<dungeonManager>().getMatrixChardate(chardata, backDirect, 1);
							if (oneStepOkNg2 == 1 || (oneStepOkNg2 == 2 && chardata.isFloat()))
							{
								if (matrixChardate2.Count == 0)
								{
									int locationX3 = chardata.getLocationX();
									int locationY3 = chardata.getLocationY();
									if (chardata.getDirect() == 0)
									{
										locationY3--;
									}
									if (chardata.getDirect() == 1)
									{
										locationX3--;
										locationY3--;
									}
									if (chardata.getDirect() == 2)
									{
										locationX3--;
									}
									if (chardata.getDirect() == 3)
									{
										locationX3--;
										locationY3++;
									}
									if (chardata.getDirect() == 4)
									{
										locationY3++;
									}
									if (chardata.getDirect() == 5)
									{
										locationX3++;
										locationY3++;
									}
									if (chardata.getDirect() == 6)
									{
										locationX3++;
									}
									if (chardata.getDirect() == 7)
									{
										locationX3++;
										locationY3--;
									}
									gameManager.playData.stoptime = 1;
									base.StartCoroutine(this.tereport(chardata, locationX3, locationY3));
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
						if (useSkill.getSkillType(skillIndex) == "MARKING")
						{
							gameManager.playData.markingno = hitChars[targetIndex].getNo();
						}
						if (useSkill.getSkillType(skillIndex) == "HORMING")
						{
							gameManager.playData.hormingno = hitChars[targetIndex].getNo();
						}
						if (useSkill.getSkillType(skillIndex) == "EVENT")
						{
							EventData eventData2 = new EventData();
							eventData2.category = useSkill.power3[skillIndex];
							gameManager.mainManager.GetComponent<eventManager>().driveEvent(eventData2);
						}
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
							ShowData showData2 = new ShowData();
							showData2.chardata = hitChars[targetIndex];
							showData2.damage = damage;
							showData2.weakpoint = weakpoint;
							showData2.fromdirect = this.getFromDirect(hitChars[targetIndex], chardata);
							showData2.hitimage1 = useSkill.hitimage;
							showData2.hitimage2 = useSkill.hitimage2;
							showData2.criticalimage = message;
							showData2.hitsound = hitsound;
							showData2.criticalandmiss = result;
							numData.addShowdata(showData2);
							if (hitChars[targetIndex].targetno == -1 && hitChars[targetIndex].getTeamNo() != chardata.getTeamNo())
							{
								hitChars[targetIndex].targetno = chardata.getNo();
							}
						}
						if (useSkill.getSkillType(skillIndex) == "CHARM" && result == 2)
						{
							hitChars[targetIndex].setIsAttacked(true);
							ShowData showData3 = new ShowData();
							showData3.chardata = hitChars[targetIndex];
							showData3.damage = 0;
							showData3.hitimage1 = "charm";
							showData3.hitimage2 = useSkill.hitimage2;
							showData3.criticalimage = string.Empty;
							showData3.hitsound = string.Empty;
							showData3.criticalandmiss = 0;
							numData.addShowdata(showData3);
						}
						if (skillIndex == 0 && counterDamage > 0)
						{
							chardata.setIsAttacked(true);
							ShowData showData4 = new ShowData();
							showData4.chardata = chardata;
							showData4.damage = counterDamage;
							showData4.hitimage1 = useSkill.hitimage;
							showData4.hitimage2 = useSkill.hitimage2;
							showData4.criticalimage = message;
							showData4.hitsound = hitsound;
							showData4.criticalandmiss = result;
							numData.addShowdata(showData4);
						}
						if (skillIndex == 0 && drainHp > 0)
						{
							chardata.setIsAttacked(true);
							ShowData showData5 = new ShowData();
							showData5.chardata = chardata;
							showData5.damage = drainHp * -1;
							showData5.fromdirect = this.getFromDirect(chardata, hitChars[targetIndex]);
							showData5.hitimage1 = "drain";
							showData5.hitimage2 = string.Empty;
							showData5.criticalimage = string.Empty;
							showData5.hitsound = string.Empty;
							showData5.criticalandmiss = 0;
							numData.addShowdata(showData5);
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
		if (chestEvent != null)
		{
			gameManager.playData.stoptime = 1;
			base.StartCoroutine(this.setRemoteunlock(chestEvent));
			targetPos[0] = GameObject.Find(chestEvent.obj + "(" + chestEvent.eventid + chestEvent.chestno + ")").transform.position;
		}
		base.StartCoroutine(this.setMotionSkill(chardata, useSkill, startPos, targetPos, hitChars, landChars));
	}

	private IEnumerator changecameraangle()
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1f));
		soundManager.playSE("statusup");
		base.GetComponent<dungeonManager>().setCamera();
		yield break;
	}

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

	private IEnumerator setRemoteunlock(EventData hitevent)
	{
		yield return new WaitForSeconds(gameManager.getWaitTime(1.5f));
		base.GetComponent<eventManager>().driveEvent(hitevent);
		yield break;
	}

	private IEnumerator setMotionSkill(CharData chardata, SkillData skilldata, Vector3[] startpos, Vector3[] targetpos, List<CharData> hitchar, List<CharData> landchar)
	{
		if (skilldata.startimage != string.Empty)
		{
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Effect/Boot"));
			Vector3 scale = obj.transform.localScale;
			scale.x *= (float)chardata.block;
			scale.y *= (float)chardata.block;
			scale.z *= (float)chardata.block;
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
			GameObject prefabobj = Resources.Load<GameObject>("Prefab/Effect/" + skilldata.fullimage);
			GameObject obj = null;
			if (prefabobj != null)
			{
				obj = UnityEngine.Object.Instantiate<GameObject>(prefabobj);
				Vector3 scale = obj.transform.localScale;
				scale.x *= (float)chardata.block;
				scale.y *= (float)chardata.block;
				scale.z *= (float)chardata.block;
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

	private string getDirectTarget(CharData atchar, CharData dfchar)
	{
		if (atchar.getDirect() == 0)
		{
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 1 || dfchar.getDirect() == 7)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == 2 || dfchar.getDirect() == 6)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 4 || dfchar.getDirect() == 3 || dfchar.getDirect() == 5)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == 1)
		{
			if (dfchar.getDirect() == 7 || dfchar.getDirect() == 3)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 1 || dfchar.getDirect() == 0 || dfchar.getDirect() == 2)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == 6 || dfchar.getDirect() == 4 || dfchar.getDirect() == 5)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == 2)
		{
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 4)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 2 || dfchar.getDirect() == 1 || dfchar.getDirect() == 3)
			{
				return "BACK";
			}
			if (dfchar.getDirect() == 6 || dfchar.getDirect() == 5 || dfchar.getDirect() == 7)
			{
				return "FRONT";
			}
		}
		else if (atchar.getDirect() == 3)
		{
			if (dfchar.getDirect() == 7 || dfchar.getDirect() == 0 || dfchar.getDirect() == 6)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == 1 || dfchar.getDirect() == 5)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 3 || dfchar.getDirect() == 2 || dfchar.getDirect() == 4)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == 4)
		{
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 7 || dfchar.getDirect() == 1)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == 2 || dfchar.getDirect() == 6)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 4 || dfchar.getDirect() == 3 || dfchar.getDirect() == 5)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == 5)
		{
			if (dfchar.getDirect() == 3 || dfchar.getDirect() == 7)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 1 || dfchar.getDirect() == 2)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == 5 || dfchar.getDirect() == 6 || dfchar.getDirect() == 4)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == 6)
		{
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 4)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 2 || dfchar.getDirect() == 1 || dfchar.getDirect() == 3)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == 6 || dfchar.getDirect() == 5 || dfchar.getDirect() == 7)
			{
				return "BACK";
			}
		}
		else if (atchar.getDirect() == 7)
		{
			if (dfchar.getDirect() == 1 || dfchar.getDirect() == 5)
			{
				return "SIDE";
			}
			if (dfchar.getDirect() == 2 || dfchar.getDirect() == 3 || dfchar.getDirect() == 4)
			{
				return "FRONT";
			}
			if (dfchar.getDirect() == 0 || dfchar.getDirect() == 6 || dfchar.getDirect() == 7)
			{
				return "BACK";
			}
		}
		return string.Empty;
	}

	private int getFromDirect(CharData centerchar, CharData fromchar)
	{
		if (centerchar.getLocationX() == fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return 0;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return 1;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() == fromchar.getLocationY())
		{
			return 2;
		}
		if (centerchar.getLocationX() < fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return 3;
		}
		if (centerchar.getLocationX() == fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return 4;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() > fromchar.getLocationY())
		{
			return 5;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() == fromchar.getLocationY())
		{
			return 6;
		}
		if (centerchar.getLocationX() > fromchar.getLocationX() && centerchar.getLocationY() < fromchar.getLocationY())
		{
			return 7;
		}
		return -1;
	}

	private CharData[,] matrixCharObj;

	private bool ischestcheck;

	public bool normalattack;
}
