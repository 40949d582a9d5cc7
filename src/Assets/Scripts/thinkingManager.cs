/*
 * Decides one character's dungeon turn. startThinking is the entry point: it stores the character
 * and the dungeonManager from the same GameObject in fields, then tries, in order, a skill with a
 * target in range, a melee attack, a ranged attack, and finally movement. The mode argument splits
 * the work: modes 1 and 2 let skills and attacks start, and modes 0 and 2 let the character move,
 * so a mode-0 call that finds an attack possible ends without moving. Movement methods only put a
 * label in the direct field; setMove turns that label into a facing, a one-cell step and an update
 * of the shared character grid. x grows eastward and y northward, and a character of block size n
 * fills n by n cells running east and south from its location. The other methods read dm and
 * chardata, so startThinking must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class thinkingManager : MonoBehaviour{
	//それぞれのパラメータを記録する倉庫の作成
	//ダンジョンマネージャー
	private dungeonManager dm;

	private int moveflag;

	//キャラデータ
	private CharData chardata;

	//ダンジョン内で行う動き
	private string direct;

	void Start () {

	} 

	void Update () {

	} 


	//思考する処理開始
	public void startThinking(CharData chardata, int mode){

		//ダンジョンマネージャーを取得
		dm = GetComponent<dungeonManager> ();

		// Kept in a field because every helper below reads chardata instead of taking it as a
		// parameter.
		this.chardata = chardata;

		//気絶か睡眠状態なら待機
		if(chardata.getStatusLevel("SWOON") > 0 || chardata.getStatusLevel("SLEEP") > 0){

			// With no label set, setMove changes neither facing nor position, so a fainted or
			// sleeping character stays put this turn.
			direct = null;

			//行動パラメータのセット
			setMove();

			return;

		}

		//チーム番号が0ならランダムに動く
		if(chardata.getTeamNo() == 0){
			// Team 0 characters skip targeting, skills and attacks entirely and only wander.
			startMoveRandom();
			return;
		}

		//ターゲットキャラを取得
		int targetno = serachTarget();
		// serachTarget returns -1 when nothing is found or kept; the steps below read the result
		// back through getTargetChar.
		chardata.setTargetChar(targetno);

		//行動を開始したか
		bool isact = false;
		// isact is set once an action is chosen, even when the mode stops it from starting, and
		// that is what keeps the later attack and movement steps from running.
		bool isnearobj = false;



		//スキル発動の判定
		//発動判定があるスキルをすべて行う
		if(chardata.getID() != "Hero"){

			//キャラが持つすべてのスキルについて調査
			for(int i = 0; i < chardata.skill.Length; i++){
				//スキルのデータを読み込み
				SkillData skilldata = null;
				if(chardata.skill[i] != string.Empty){
					skilldata = dataManager.findSkillDB(chardata.skill[i]);
				}
				if(skilldata == null){
					continue;
				}

				//麻痺状態なら行わない
				if(chardata.getStatusLevel("PARALYSIS") != 0){
					continue;
				}else if(chardata.getSkillCT(chardata.skill[i]) != 0){
					continue;
				}else if(skilldata.firing == 2){

					//まずは使用対象が範囲にいるか調査

					//自分の位置を取得
					int charx = chardata.getLocationX();
					int chary = chardata.getLocationY();

					// Each of the character's own cells is the centre of a square of side
					// 2*range+1; for range 2 and a 1-block character at (5,5) that is x 3..7, y
					// 3..7. The square includes the character's own cells, so a "team", "noenemy"
					// or "all" skill matches the character itself.
					for (int i2 = 0; i2 < chardata.block; i2++) {
						for (int i3 = 0; i3 < chardata.block; i3++) {
							//範囲を調査
							for (int x = charx + i2 - skilldata.range; x < charx + i2 + skilldata.range + 1; x++) {
								for (int y = chary - i3 - skilldata.range; y < chary - i3 + skilldata.range + 1; y++) {
									CharData usechardata = dm.getMapChar (x, y);
									if(usechardata != null){
										// "noteam" and "enemy" match characters whose team equals
										// this character's hostility value, "team" and "noenemy"
										// match its own team, and "all" matches anyone.
										if(skilldata.target == "noteam" || skilldata.target == "enemy"){
											if(chardata.getHostility() == usechardata.getTeamNo()){
												isnearobj = true;
											}
										}
										if(skilldata.target == "team" || skilldata.target == "noenemy"){
											if(chardata.getTeamNo() == usechardata.getTeamNo()){
												isnearobj = true;
											}
										}
										if(skilldata.target == "all"){
											isnearobj = true;
										}

										// The first match ends the whole method: the skill starts
										// only in modes 1 and 2, and in every mode no attack or
										// movement follows this turn.
										if(isnearobj){
											//モード指定でキャラが考えているかをチェック
											if(mode == 1 || mode == 2){
												startUseSkill (skilldata);
											}

											isact = true;
											return;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		//攻撃対象がいるか
		if(chardata.getTargetChar() != null){

			CharData targetchardata = chardata.getTargetChar ();

			//どれも行っていないなら、とりあえず攻撃を行う
			if(!isact && chardata.getMeleeCt() == 0 && chardata.attack == 1){

				//近接武器の動きを行う
				ItemData item;
				item = chardata.getEquipItem(0);
				int itemdistance = item.getDistance (chardata);

				//自分のマスについて繰り返す
				for (int i = 0; i < chardata.block; i++) {
					for (int i2 = 0; i2 < chardata.block; i2++) {
						if(!isact){
							//自分の座標を取得
							int charx = chardata.getLocationX () + i;
							int chary = chardata.getLocationY () - i2;

							//ターゲットのマスについて繰り返す
							for (int i3 = 0; i3 < targetchardata.block; i3++) {
								for (int i4 = 0; i4 < targetchardata.block; i4++) {
									if(!isact){
										//ターゲットの座標を取得
										int targetx = targetchardata.getLocationX () + i3;
										int targety = targetchardata.getLocationY () - i4;

										//X軸Y軸それぞれの座標からの差を計算
										int tempx = Mathf.Abs(charx - targetx);
										int tempy = Mathf.Abs(chary - targety);

										//攻撃する方向の宣言
										int setdirect = -1;
										int cost = 0;

										//直線状なら
										if(charx == targetx && chary < targety){
											setdirect = DIRECT.NORTH;
											cost = tempy;
										}
										if(charx < targetx && chary < targety && tempx == tempy){
											setdirect = DIRECT.NORTHEAST;
											cost = tempx;
										}
										if(charx < targetx && chary == targety){
											setdirect = DIRECT.EAST;
											cost = tempx;
										}
										if(charx < targetx && chary > targety && tempx == tempy){
											setdirect = DIRECT.SOUTHEAST;
											cost = tempx;
										}
										if(charx == targetx && chary > targety){
											setdirect = DIRECT.SOUTH;
											cost = tempy;
										}
										if(charx > targetx && chary > targety && tempx == tempy){
											setdirect = DIRECT.SOUTHWEST;
											cost = tempx;
										}
										if(charx > targetx && chary == targety){
											setdirect = DIRECT.WEST;
											cost = tempx;
										}
										if(charx > targetx && chary < targety && tempx == tempy){
											setdirect = DIRECT.NORTHWEST;
											cost = tempx;
										}

										//集めた情報を判定して、近接を取るかを確かめる
										if(setdirect != -1){
											// Both axis gaps must be within reach.
											// getIsOneStepOkNg is then asked about that line with
											// cost as its distance, and only a result of 1 or 2
											// lets the attack go ahead.
											if(tempx <= itemdistance && tempy <= itemdistance){
												int onesteptype = dm.getIsOneStepOkNg(chardata, setdirect,false,true,1, cost);



												if(onesteptype == 1 || onesteptype == 2){

													//モード指定でキャラが考えているかをチェック
													if(mode == 1 || mode == 2){
														startAttackMelee(setdirect);
													}

													isact = true;
												}
											}
										}									
									}
								}
							}
						}
					}
				}
			}

			//どれも行っていないなら、遠距離を行う
			if(!isact && chardata.getEquipItem(1) != null && chardata.getIndirectCT() == 0 && chardata.attack == 1){

				//遠距離武器の動きを行う
				ItemData item;
				item = chardata.getEquipItem(1);
				int itemdistance = item.getDistance (chardata);

				//自分のマスについて繰り返す
				for (int i = 0; i < chardata.block; i++) {
					for (int i2 = 0; i2 < chardata.block; i2++) {
						if(!isact){
							//自分の座標を取得
							int charx = chardata.getLocationX () + i;
							int chary = chardata.getLocationY () - i2;

							//ターゲットのマスについて繰り返す
							for (int i3 = 0; i3 < targetchardata.block; i3++) {
								for (int i4 = 0; i4 < targetchardata.block; i4++) {	
									if(!isact){
										//ターゲットの座標を取得
										int targetx = targetchardata.getLocationX () + i3;
										int targety = targetchardata.getLocationY () - i4;

										//X軸Y軸それぞれの座標からの差を計算
										int tempx = Mathf.Abs(charx - targetx);
										int tempy = Mathf.Abs(chary - targety);

										//攻撃する方向の宣言
										int setdirect = -1;
										int cost = 0;

										//直線状なら
										if(charx == targetx && chary < targety){
											setdirect = DIRECT.NORTH;
											cost = tempy;
										}
										if(charx < targetx && chary < targety && tempx == tempy){
											setdirect = DIRECT.NORTHEAST;
											cost = tempx;
										}
										if(charx < targetx && chary == targety){
											setdirect = DIRECT.EAST;
											cost = tempx;
										}
										if(charx < targetx && chary > targety && tempx == tempy){
											setdirect = DIRECT.SOUTHEAST;
											cost = tempx;
										}
										if(charx == targetx && chary > targety){
											setdirect = DIRECT.SOUTH;
											cost = tempy;
										}
										if(charx > targetx && chary > targety && tempx == tempy){
											setdirect = DIRECT.SOUTHWEST;
											cost = tempx;
										}
										if(charx > targetx && chary == targety){
											setdirect = DIRECT.WEST;
											cost = tempx;
										}
										if(charx > targetx && chary < targety && tempx == tempy){
											setdirect = DIRECT.NORTHWEST;
											cost = tempx;
										}

										//集めた情報を判定して、遠距離を取るかを確かめる
										if(setdirect != -1){
											if(tempx <= itemdistance && tempy <= itemdistance){
												int onesteptype = dm.getIsOneStepOkNg(chardata, setdirect,false,true,1, cost);

												if(onesteptype == 1 || onesteptype == 2){

													//モード指定でキャラが考えているかをチェック
													if(mode == 1 || mode == 2){
														startAttackIndirect(setdirect);
													}

													isact = true;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			//どれも行っていないなら移動する
			if(!isact){
				// With no action chosen, a toppled character or a mode-1 call stays put. Otherwise
				// move2 picks the style: 2 chases the target, 3 wanders, and any other value
				// stands still.
				if(chardata.getStatusLevel("TOPPLE") == 0 && (mode == 0 || mode == 2)){

					if (chardata.move2 == 2) {
						startMoveTarget ();
					} else if (chardata.move2 == 3) {
						startMoveRandom ();
					} else {
						direct = null;
						setMove ();
					}
				}else{
					direct = null;
					setMove ();
				}
			}

		//ターゲットが居ないなら
		}else if(!isact){
			// Without a target, only a non-Hero character that is not toppled, is called in mode 0
			// or 2, and has a move1 other than 1 moves; all others stay.
			if(chardata.getStatusLevel("TOPPLE") == 0 && (mode == 0 || mode == 2) && chardata.getID () != "Hero" && chardata.move1 != 1){

				//味方か反転中なら仲間のところに戻る
				if(chardata.getTeamNo() == 1 || chardata.ischangemove){
					
					//戻る先のキャラを探す
					isnearobj = false;
					// The leader starts as the hero. Scanning activechardata in order, each team-1
					// character listed before this one replaces it, and finding this character
					// ends the search, so an ally follows the team-1 character just ahead of it in
					// the list.
					CharData herochardata = gameManager.playData.getHeroData ();
					for (int i = 0; i < gameManager.playData.activechardata.Count; i++) {
						//味方キャラなら
						if (!isnearobj && gameManager.playData.activechardata [i].getTeamNo() == 1) {
							//自分自身なら以降は探さない
							if (gameManager.playData.activechardata [i].getNo () == chardata.getNo()) {
								isnearobj = true;
							//自分より前にいる味方を戻る先にする
							} else {
								herochardata = gameManager.playData.activechardata [i];
							}
						}
					}

					//反転中は、無条件で主人公
					if (chardata.ischangemove) {
						// A character with ischangemove set heads back to the hero whatever the
						// list order.
						herochardata = gameManager.playData.getHeroData ();
					}

					int targetx = herochardata.getLocationX ();
					int targety = herochardata.getLocationY ();

					//方向によって戻る位置を微妙に変える
					if (herochardata.direct == DIRECT.NORTH) {
						targety--;
					} else if (herochardata.direct == DIRECT.NORTHEAST) {
						targetx--;
						targety--;
					} else if (herochardata.direct == DIRECT.EAST) {
						targetx--;
					} else if (herochardata.direct == DIRECT.SOUTHEAST) {
						targetx--;
						targety++;
					} else if (herochardata.direct == DIRECT.SOUTH) {
						targety++;
					} else if (herochardata.direct == DIRECT.SOUTHWEST) {
						targetx++;
						targety++;
					} else if (herochardata.direct == DIRECT.WEST) {
						targetx++;
					} else if (herochardata.direct == DIRECT.NORTHWEST) {
						targetx++;
						targety--;
					}

					startMoveTarget (targetx, targety);

				//自由にしていい
				} else {
					startMoveRandom ();
				}
			}else{
				// Toppled, mode 1, Hero or move1 equal to 1: no movement this turn.
				direct = null;
				setMove ();
			}
		}

	}

	//ランダムに動きを決める
	public void startMoveRandom(){

		//ダンジョン内で行う動き
		direct = null;

		// A direction is a candidate when getIsOneStepOkNg returns 1, or 2 for a floating
		// character, and getMatrixChardate finds no character one cell that way. setSelectKouho
		// uses the same test.
		List<string> list = new List<string>();

		if (dm.getIsOneStepOkNg (chardata, DIRECT.NORTH, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.NORTH, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.NORTH, 1).Count == 0){
				list.Add("UP");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.NORTHEAST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.NORTHEAST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.NORTHEAST, 1).Count == 0){
				list.Add("RIGHTUP");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.EAST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.EAST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.EAST, 1).Count == 0){
				list.Add("RIGHT");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.SOUTHEAST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.SOUTHEAST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.SOUTHEAST, 1).Count == 0){
				list.Add("RIGHTDOWN");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.SOUTH, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.SOUTH, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.SOUTH, 1).Count == 0){
				list.Add("DOWN");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.SOUTHWEST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.SOUTHWEST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.SOUTHWEST, 1).Count == 0){
				list.Add("LEFTDOWN");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.WEST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.WEST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.WEST, 1).Count == 0){
				list.Add("LEFT");
			}
		}
		if (dm.getIsOneStepOkNg (chardata, DIRECT.NORTHWEST, true, true, 1, 1) == 1 || (chardata.isFloat() && dm.getIsOneStepOkNg (chardata, DIRECT.NORTHWEST, true, true, 1, 1) == 2)) {
			if(dm.getMatrixChardate (chardata, DIRECT.NORTHWEST, 1).Count == 0){
				list.Add("LEFTUP");
			}
		}



		// WAIT is always added, so the list is never empty and waiting weighs the same as each
		// open direction: with three open directions, each of the four choices has a 1 in 4
		// chance. A WAIT result leaves the label set, but setMove is not called, so nothing moves.
		list.Add ("WAIT");
		direct = list [UnityEngine.Random.Range (0, list.Count)];
		//待機以外なら動きをセットする
		if (direct != "WAIT") {
			setMove ();
		}
	}


	//ターゲットのほうに動く
	void startMoveTarget(int placex = -1, int placey = -1){
		int tempx = -1;
		int tempy = -1;
		CharData targetchardata = null;

		int select1 = -1;
		int select2 = -1;
		int minus1 = -1;
		int minus2 = -1;
		int minus3 = -1;
		int minus4 = -1;
		int minus5 = -1;
		int charx = chardata.getLocationX ();
		int chary = chardata.getLocationY ();
		int targetx = -1;
		int targety = -1;

		//配置を指定して動くなら
		if (placex > -1 && placey > -1) {
			targetx = placex;
			targety = placey;
		} else {
			//ターゲットの位置を試算
			targetchardata = chardata.getTargetChar ();
			targetx = targetchardata.getLocationX ();
			targety = targetchardata.getLocationY ();
		}

		//ターゲットと自分を比べてずれている量計算
		tempx = charx - targetx;
		tempy = chary - targety;

		//行動パラメータを記録する変数の作成
		direct = null;

		//向かう方向に近い順で移動候補を並べる
		//X軸Y軸の絶対値が同じなら
		if (Mathf.Abs (tempx) == Mathf.Abs (tempy)) {
			//右上方向にいるなら
			if (targetx > charx && targety > chary) {
				// On an exact diagonal the diagonal comes first, then its neighbours, and the
				// direction straight away from the goal is never tried. Each of the eight cases
				// leaves out its opposite direction in the same way and keeps seven candidates.
				select1 = DIRECT.NORTHEAST;
				select2 = DIRECT.NORTH;
				minus1 = DIRECT.EAST;
				minus2 = DIRECT.NORTHWEST;
				minus3 = DIRECT.SOUTHEAST;
				minus4 = DIRECT.WEST;
				minus5 = DIRECT.SOUTH;
			}
			//右下方向にいるなら
			if (targetx > charx && targety < chary) {
				select1 = DIRECT.SOUTHEAST;
				select2 = DIRECT.EAST;
				minus1 = DIRECT.SOUTH;
				minus2 = DIRECT.NORTHEAST;
				minus3 = DIRECT.SOUTHWEST;
				minus4 = DIRECT.NORTH;
				minus5 = DIRECT.WEST;
			}
			//左下方向にいるなら
			if (targetx < charx && targety < chary) {
				select1 = DIRECT.SOUTHWEST;
				select2 = DIRECT.SOUTH;
				minus1 = DIRECT.WEST;
				minus2 = DIRECT.SOUTHEAST;
				minus3 = DIRECT.NORTHWEST;
				minus4 = DIRECT.EAST;
				minus5 = DIRECT.NORTH;
			}
			//左上方向にいるなら
			if (targetx < charx && targety > chary) {
				select1 = DIRECT.NORTHWEST;
				select2 = DIRECT.WEST;
				minus1 = DIRECT.NORTH;
				minus2 = DIRECT.SOUTHWEST;
				minus3 = DIRECT.NORTHEAST;
				minus4 = DIRECT.SOUTH;
				minus5 = DIRECT.EAST;
			}
		} else {
			//X軸のほうが大きいなら
			if (Mathf.Abs (tempx) > Mathf.Abs (tempy)) {
				//左右方向を優先する
				if (targetx > charx) {
					// Example: from (2,2) to (7,4), tempx is -5 and tempy is -2. The x gap is
					// larger and the goal lies east, so the order is EAST, NORTHEAST, SOUTHEAST,
					// NORTH, SOUTH, SOUTHWEST, NORTHWEST.
					select1 = DIRECT.EAST;
					select2 = DIRECT.NORTHEAST;
					minus1 = DIRECT.SOUTHEAST;
					minus2 = DIRECT.NORTH;
					minus3 = DIRECT.SOUTH;
					minus4 = DIRECT.SOUTHWEST;
					minus5 = DIRECT.NORTHWEST;
				} else if (targetx < charx) {
					select1 = DIRECT.WEST;
					select2 = DIRECT.SOUTHWEST;
					minus1 = DIRECT.NORTHWEST;
					minus2 = DIRECT.SOUTH;
					minus3 = DIRECT.NORTH;
					minus4 = DIRECT.SOUTHEAST;
					minus5 = DIRECT.NORTHEAST;
				}
			}
			//Y軸のほうが大きいなら
			if (Mathf.Abs (tempx) < Mathf.Abs (tempy)) {
				//上下方向を優先する
				if (targety > chary) {
					select1 = DIRECT.NORTH;
					select2 = DIRECT.NORTHWEST;
					minus1 = DIRECT.NORTHEAST;
					minus2 = DIRECT.WEST;
					minus3 = DIRECT.EAST;
					minus4 = DIRECT.SOUTHWEST;
					minus5 = DIRECT.SOUTHEAST;
				}
				if (targety < chary) {
					select1 = DIRECT.SOUTH;
					select2 = DIRECT.SOUTHEAST;
					minus1 = DIRECT.SOUTHWEST;
					minus2 = DIRECT.EAST;
					minus3 = DIRECT.WEST;
					minus4 = DIRECT.NORTHEAST;
					minus5 = DIRECT.NORTHWEST;
				}
			}
		}

		//最終的な行動は選ぶ
		bool isselect = false;

		// If the goal is this character's own cell, no case above matches and every candidate
		// stays -1, which matches no direction in setSelectKouho. The first candidate that passes
		// ends the search; if all seven fail, direct stays null and the character stays.
		isselect = setSelectKouho (select1);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (select2);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (minus1);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (minus2);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (minus3);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (minus4);
		if (isselect) {
			setMove ();
			return;
		}

		isselect = setSelectKouho (minus5);
		if (isselect) {
			setMove ();
			return;
		}

	}

	//移動先候補を選ぶ
	bool setSelectKouho(int movekouho){

		// Returns true and sets the label only when movekouho is one of the eight directions, the
		// step test gives 1 (or 2 for a floating character), and no character is one cell that
		// way. It does not move anything; the caller then calls setMove.
		bool issusess = false;


		//移動先を判定
		int type = dm.getIsOneStepOkNg (chardata,movekouho,true,true, 1,1);
		//移動先のキャラを取得
		List<CharData> temp = dm.getMatrixChardate (chardata, movekouho, 1);

		if (movekouho == DIRECT.NORTH) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "UP";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.NORTHEAST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "RIGHTUP";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.EAST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "RIGHT";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.SOUTHEAST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "RIGHTDOWN";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.SOUTH) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "DOWN";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.SOUTHWEST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "LEFTDOWN";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.WEST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "LEFT";
					issusess = true;
				}
			}
		}

		if (movekouho == DIRECT.NORTHWEST) {
			if (type == 1 || (chardata.isFloat() && type == 2)) {
				if(temp.Count == 0){
					direct = "LEFTUP";
					issusess = true;
				}
			}
		}

		return issusess;

	}

	//近接攻撃の開始
	void startAttackMelee(int atdirect){

		// Writes only the facing, the melee action flag and a fresh melee cooldown onto chardata;
		// nothing here moves the character.
		chardata.setDirect (atdirect);
		chardata.setMeleeAction (1);
		chardata.setMeleeCT ();


	}

	//遠距離攻撃の開始
	void startAttackIndirect(int atdirect){

		// Same pattern as melee, using the indirect action flag and indirect cooldown.
		chardata.setDirect (atdirect);
		chardata.setIndirectAction (1);
		chardata.setIndirectCT ();

	}

	//スキルの開始
	void startUseSkill(SkillData skilldata){

		// Stores the chosen skill and starts that skill's cooldown, which the skill loop checks
		// with getSkillCT.
		chardata.setUseSkill (skilldata);
		chardata.setSkillCT (skilldata);

	}

	//動きのセットをする
	void setMove(){

		//移動することにしたか
		bool ismove = false;



		//自分の座標
		int charposx = chardata.getLocationX ();
		int charposy = chardata.getLocationY ();

		//移動先の座標
		int targetx = chardata.getLocationX ();
		int targety = chardata.getLocationY ();

		//動き情報を割り出す
		if (direct == "UP") {
			chardata.setDirect (DIRECT.NORTH);
			targetx = charposx;
			targety = charposy + 1;
			ismove = true;
		}
		if (direct == "RIGHTUP") {
			chardata.setDirect (DIRECT.NORTHEAST);
			targetx = charposx + 1;
			targety = charposy + 1;
			ismove = true;
		}
		if (direct == "RIGHT") {
			chardata.setDirect (DIRECT.EAST);
			targetx = charposx + 1;
			targety = charposy;
			ismove = true;
		}
		if (direct == "RIGHTDOWN") {
			chardata.setDirect (DIRECT.SOUTHEAST);
			targetx = charposx + 1;
			targety = charposy -1;
			ismove = true;
		}
		if (direct == "DOWN") {
			chardata.setDirect (DIRECT.SOUTH);
			targetx = charposx;
			targety = charposy -1;
			ismove = true;
		}
		if (direct == "LEFTDOWN") {
			chardata.setDirect (DIRECT.SOUTHWEST);
			targetx = charposx - 1;
			targety = charposy - 1;
			ismove = true;
		}
		if (direct == "LEFT") {
			chardata.setDirect (DIRECT.WEST);
			targetx = charposx - 1;
			targety = charposy;
			ismove = true;
		}
		if (direct == "LEFTUP") {
			chardata.setDirect (DIRECT.NORTHWEST);
			targetx = charposx - 1;
			targety = charposy + 1;
			ismove = true;
		}

		//各キャラの動き方を確認していく
		//移動パラメータがOKになったキャラを移動させる
		if (ismove) {
			// The location changes even with ischangemove set; only the grid update below is
			// skipped in that case.
			chardata.setLocationX (targetx);
			chardata.setLocationY (targety);

			if(!chardata.ischangemove){

				// All old footprint cells are cleared before any new ones are written. A block-2
				// character moving east by one shares a column between its old and new footprints,
				// and clearing after writing would wipe part of the new position.
				for (int i = 0; i < chardata.block; i++) {
					for (int i2 = 0; i2 < chardata.block; i2++) {
						//元の位置にあるキャラを消去
						gameManager.mainManager.GetComponent<dungeonManager> ().matrixCharObj [charposx + i, charposy - i2] = null;
					}
				}
				for (int i = 0; i < chardata.block; i++) {
					for (int i2 = 0; i2 < chardata.block; i2++) {
						//新しい位置にキャラを記入
						gameManager.mainManager.GetComponent<dungeonManager> ().matrixCharObj [targetx + i, targety - i2] = chardata;
					}
				}
			}


			//歩くアニメーションに変える

			chardata.setAdvance (1);
		}
	}

	//対象の検索
	int serachTarget(){

		// A character with ischangemove set never takes a target.
		if (chardata.ischangemove) {
			return -1;
		}

		//ターゲットにするキャラのナンバー
		//ペットのマーキングを対象に
		if (chardata.getType()== "PET" &&  gameManager.playData.markingno > 1 && gameManager.playData.getTargetChar (gameManager.playData.markingno) != null ) {
			
			// A PET uses playData.markingno, and a ROBOT uses playData.hormingno, whenever that
			// number is above 1 and names an existing character; the area search is then skipped.
			return gameManager.playData.markingno;

		//ロボットのマーキングを対象に
		}else if (chardata.getType()== "ROBOT" &&  gameManager.playData.hormingno > 1 && gameManager.playData.getTargetChar (gameManager.playData.hormingno) != null ) {

			return gameManager.playData.hormingno;				

		}

		//ダンジョンのキャラデータを呼び出す
		CharData[,] matrixchardata = gameManager.mainManager.GetComponent<dungeonManager>().matrixCharObj;
		//ターゲットにするキャラ情報
		CharData targetchardata;



		// The search radius is the character's own search value plus the dungeon's echo value.
		int search = chardata.search 
			+ gameManager.mainManager.GetComponent<dungeonManager> ().dungeondata.echo;

		//検索範囲の計算
		//キャラ位置から探す距離を検知
		int checklocationsx = chardata.getLocationX () - search;
		if (checklocationsx < 0) {
			checklocationsx = 0;
		}
		// The box is widened by block - 1 to the east and south to cover the whole footprint, and
		// clamped to 0..map_size-1. For block 2 at (10,10) with radius 3 it spans x 7..14 and y
		// 6..13.
		int checklocationsy = chardata.getLocationY () - search - (chardata.block - 1);
		if (checklocationsy < 0) {
			checklocationsy = 0;
		}
		int checklocationex = chardata.getLocationX () + search + (chardata.block - 1);
		if (checklocationex > gameManager.map_size-1) {
			checklocationex = gameManager.map_size-1;
		}
		int checklocationey = chardata.getLocationY () + search;
		if (checklocationey > gameManager.map_size-1) {
			checklocationey = gameManager.map_size-1;
		}

		//見つけたキャラ
		List<CharData> founddata = new List<CharData>();

		//距離のカウント用変数
		int minusdis = -1;

		//キャラ位置から探す距離を繰り返し回す
		for (int i = checklocationsy; i <= checklocationey; i++) {
			for (int i2 = checklocationsx; i2 <= checklocationex; i2++) {

				// A cell counts when it holds another character whose team equals this character's
				// hostility. A HIDING character counts only when a 0..99 roll is below
				// getResist2(17), and the roll is made again for each such cell.
				targetchardata = matrixchardata [i2, i];

				//キャラ情報を検知
				if (targetchardata != null
				    && targetchardata.getNo () != chardata.getNo ()
					&& targetchardata.getTeamNo () == chardata.getHostility ()
					&& (targetchardata.getStatusLevel("HIDING") == 0 || UnityEngine.Random.Range(0,100) < chardata.getResist2(17)) ) {

					//ターゲット発見
					founddata.Add(matrixchardata [i2, i]);

					//自分と対象の距離を測る
					for (int i3 = 0; i3 < chardata.block; i3++) {
						for (int i4 = 0; i4 < chardata.block; i4++) {

							// Distance is the larger of the two axis gaps, taken from each own
							// cell to the found cell, and minusdis keeps the smallest over all
							// finds. Example: own cell (3,3) and found cell (6,1) give gaps of 3
							// and 2, so the distance is 3.
							int disx = Mathf.Abs(chardata.getLocationX () + i3 - i2);
							int disy = Mathf.Abs(chardata.getLocationY () - i4 - i);

							int dis = 0;
							if (disx > disy) {
								dis = disx;
							} else {
								dis = disy;
							}

							if (minusdis == -1 || minusdis > dis) {
								minusdis = dis;
							}
						}
					}
				}
			}					

		}



		//見つけたキャラのうち、もっとも近いところにいるキャラを欲する
		List<CharData> nearestdata = new List<CharData>();
		// Second pass: a found character is added to nearestdata once for every pair of own cell
		// and its cell whose distance equals minusdis, which weights the random pick below toward
		// characters matching several pairs.
		for (int i = 0; i < founddata.Count; i++) {

			//自分とターゲットの距離を測る
			for (int i2 = 0; i2 < chardata.block; i2++) {
				for (int i9 = 0; i9 < chardata.block; i9++) {

					//自分の座標を取得
					int targetx = chardata.getLocationX () + i2;
					int targety = chardata.getLocationY () - i9;

					for (int i3 = 0; i3 < founddata[i].block; i3++) {
						for (int i4 = 0; i4 < founddata[i].block; i4++) {

							int checkx = founddata[i].getLocationX ()+i3;
							int checky = founddata[i].getLocationY ()-i4;

							int tempx = Mathf.Abs(targetx - checkx);
							int tempy = Mathf.Abs(targety - checky);

							int dis = 0;

							if(tempx > tempy){
								dis = tempx;
							}else{
								dis = tempy;
							}

							if (minusdis == dis) {

								//距離が0なら向いている方向に動けるかを確認
								if(dis <= 0){

									// A distance of 0 means the cells overlap, and then the
									// character counts only if getIsOneStepOkNg allows a step in
									// the current facing.
									int onesteptype = dm.getIsOneStepOkNg(chardata, chardata.direct, true, true, 1, dis);
									if(onesteptype > 0){
										nearestdata.Add(founddata[i]);
									}

								}else{
									nearestdata.Add(founddata[i]);
								}

							}
						}
					}
				}
			}
		}


		//一番近くにキャラが居た場合
		if (chardata.getTargetChar () != null) {
			// An existing target among the nearest is kept, so the character does not switch
			// between equally near candidates from turn to turn.
			for (int i = 0; i < nearestdata.Count; i++) {

				//今のターゲットと一致する場合変更しない
				if (chardata.getTargetChar().getNo() == nearestdata [i].getNo()) {
					return nearestdata[i].getNo();
				}
			}
		}



		//近い中でデータが見つかった場合はナンバーをランダムで出す
		if (nearestdata.Count > 0) {
			return nearestdata[UnityEngine.Random.Range(0,nearestdata.Count)].getNo();

		//データが見つからなかった場合は今のターゲットか-1を返す
		}else{

			// With nobody near enough, an existing target is still returned even if it left the
			// search box; -1 comes back only when there was none.
			if(chardata.getTargetChar () != null){
				return chardata.getTargetChar().getNo();
			}

			return -1;
		}
	}
}
