/*
 * Drives the 3D object of one dungeon character whose state lives in a CharData. It places the
 * object on the grid and tweens moves and turns frame by frame in Update. It plays melee,
 * projectile, spin and falling-object effects as coroutines, and it also handles damage pop-ups,
 * equipment models and the death sequence. init must run before any other method because every
 * other method reads chardata. The shared counters on dungeonManager are updated here:
 * movingcharnum goes up in moveChar and down when the move ends, and attackcharnum and
 * killedcharnum are lowered when their animations finish. When the object is off-screen, moves
 * snap to their target and the attack coroutines skip straight to that decrement.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ObjControler : MonoBehaviour {
	/// <summary>
	/// Grid cell size in world units, set to 32 in init. moveChar multiplies the cell coordinates
	/// by it, while the half-cell offset there and the placement in init use
	/// gameManager.block_size.
	/// </summary>
	private float blocksize;

	private CharData chardata;
	[SerializeField] private Animator bodyanimator, floatanimator, actionanimator;
	public GameObject statuseffect;
	[SerializeField] private GameObject shadowobj, airobj, charobj;

	/// <summary>
	/// True while Update is tweening the object toward moveTarget. While it is set, moveChar,
	/// moveLeft and moveRight return without doing anything.
	/// </summary>
	public bool isMoving;
	/// <summary>
	/// 0 means idle. -1 means the yaw is being turned down toward angleTarget, and 1 means it is
	/// being turned up. Update sets it back to 0 when the turn ends.
	/// </summary>
	public int isRotation=0;
	[SerializeField] private int xTarget, yTarget;
	/// <summary>
	/// World destination of the current move. Only x and z are recomputed, so y keeps the value the
	/// object had when the move started.
	/// </summary>
	[SerializeField] private Vector3 moveTarget;
	[SerializeField] private Vector3 angleTarget;
	[SerializeField] private Vector3 returnTarget;
	[SerializeField] private Vector3 attackTarget;

	/// <summary>
	/// Receiver passed in by moveLeft or moveRight. Update sends it "setRotateFinish" when a turn
	/// completes, so it must be set before isRotation becomes non-zero.
	/// </summary>
	private GameObject UI;
	[SerializeField] private GameObject square;
	[SerializeField] private GameObject basemark;
	public GameObject nameview;
	public GameObject statusbox;
	[SerializeField] private Animator action;

	/// <summary>
	/// Kept up to date by the renderer visibility callbacks below. When it is false, moves snap to
	/// their target and the attack animations are skipped.
	/// </summary>
	public bool isscreen;
	/// <summary>
	/// Anchors used by showEquip: 0 head, 1 body, 2 and 3 arm, 4 and 5 foot, 6 weapon, 7 shield. At
	/// least eight entries are needed. The clearing pass empties every entry in the array.
	/// </summary>
	[SerializeField] private GameObject[] equip;

	void OnBecameInvisible(){
		isscreen=false;
	}
	void OnBecameVisible(){
		isscreen=true;
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Builds one model name per visual slot from the character's four equipped items: 0 weapon, 1
	/// shield, 2 head, 3 body, 4 arm, 5 foot. It fills in default looks where a slot is empty,
	/// clears the old models and instantiates the new prefabs from Resources.
	/// </summary>
	public void showEquip(){
		string[] equipobj=new string[] {string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
		// Items are checked in order 0 to 3, and the first non-empty name for a slot wins. For
		// example, if item 1 gives body "X" and item 3 gives body "Y", the body is "X". Each
		// item's equipobj must have at least six entries.
		for(int k=0;k<4;k++){
			ItemData ditem=chardata.getEquipItem(k);
			for(int i=0;i<6;i++){
				if(ditem.equipobj[i]!=string.Empty && equipobj[i]==string.Empty){
					equipobj[i]=ditem.equipobj[i];
				}
			}
		}
		// Head, body, arm and foot fall back to the bare-look prefabs. Weapon and shield have no
		// fallback, so an empty name spawns nothing there.
		if(equipobj[2]==string.Empty){
			equipobj[2]="NormalHair";
		}
		if(equipobj[3]==string.Empty){
			equipobj[3]="NakedBody";
		}
		if(equipobj[4]==string.Empty){
			equipobj[4]="NakedArm";
		}
		if(equipobj[5]==string.Empty){
			equipobj[5]="NakedFoot";
		}
		// Destroy takes effect at the end of the frame. The old children therefore still exist
		// beside the new ones until then.
		for(int j=0;j<equip.Length;j++){
			foreach(Transform trans in equip[j].transform){
				Destroy(trans.gameObject);
			}
		}
		// Each i matches exactly one group of blocks below, so every slot is handled once. A name
		// with no prefab under its folder is skipped by the Resources.Load check.
		for(int i=0;i<6;i++){
			if(i==2 && equipobj[2]!=string.Empty && Resources.Load("Prefab/Item/Head/"+equipobj[2])!=null){
				// Resetting the local transform makes the model sit exactly on its anchor,
				// whatever the prefab's own transform was.
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Head/"+equipobj[2]));
				item.transform.SetParent(equip[0].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			if(i==3 && equipobj[3]!=string.Empty && Resources.Load("Prefab/Item/Body/"+equipobj[3])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Body/"+equipobj[3]));
				item.transform.SetParent(equip[1].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			// The same arm prefab is placed twice, under equip[2] here and under equip[3] in the
			// next block.
			if(i==4 && equipobj[4]!=string.Empty && Resources.Load("Prefab/Item/Arm/"+equipobj[4])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Arm/"+equipobj[4]));
				item.transform.SetParent(equip[2].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			if(i==4 && equipobj[4]!=string.Empty && Resources.Load("Prefab/Item/Arm/"+equipobj[4])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Arm/"+equipobj[4]));
				item.transform.SetParent(equip[3].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			// Likewise, the foot prefab is placed under both equip[4] and equip[5].
			if(i==5 && equipobj[5]!=string.Empty && Resources.Load("Prefab/Item/Foot/"+equipobj[5])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Foot/"+equipobj[5]));
				item.transform.SetParent(equip[4].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			if(i==5 && equipobj[5]!=string.Empty && Resources.Load("Prefab/Item/Foot/"+equipobj[5])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Foot/"+equipobj[5]));
				item.transform.SetParent(equip[5].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			if(i==0 && equipobj[0]!=string.Empty && Resources.Load("Prefab/Item/Weapon/"+equipobj[0])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Weapon/"+equipobj[0]));
				item.transform.SetParent(equip[6].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
			if(i==1 && equipobj[1]!=string.Empty && Resources.Load("Prefab/Item/Shield/"+equipobj[1])!=null){
				GameObject item=(GameObject)Instantiate(Resources.Load("Prefab/Item/Shield/"+equipobj[1]));
				item.transform.SetParent(equip[7].transform);
				item.transform.localPosition=new Vector3(0,0,0);
				item.transform.localScale=new Vector3(1,1,1);
				item.transform.localEulerAngles=new Vector3(0,0,0);
			}
		}
	}
	/// <summary>
	/// Links this object to its CharData, marks the character's footprint in matrixChar and snaps
	/// the world position and facing.
	/// </summary>
	public void init(CharData chardata,CharData[,] matrixChar){
		blocksize = 32;

		this.chardata = chardata;
		chardata.setCharObj(gameObject);
		// The footprint is block × block cells, running +x and −y from the stored location. With
		// block 2 at (5,7) it fills (5,7), (5,6), (6,7) and (6,6). If block is 0 or less, nothing
		// is written.
		for(int i=0; i<chardata.block; i++){
			for(int j=0; j<chardata.block; j++){
				matrixChar [chardata.getLocationX () + i, chardata.getLocationY () - j] = chardata;
			}
		}

		isMoving=false;
		isRotation=0;
		xTarget=chardata.getLocationX();
		yTarget=chardata.getLocationY();

		Vector3 pos=transform.position;
		// The position is centred on the footprint. With block_size 32, block 2 at (5,7) gives x =
		// 160+16 = 176 and z = 224−16 = 208. A block-1 character sits exactly at the cell.
		pos.x = chardata.getLocationX() * gameManager.block_size + (chardata.block - 1) * (gameManager.block_size / 2f);
		pos.z = chardata.getLocationY() * gameManager.block_size - (chardata.block - 1) * (gameManager.block_size / 2f);
		transform.position= pos;
		charobj.transform.localEulerAngles=getCharAngle(chardata.getDirect());
	}
	// Update is called once per frame
	void Update () {
		// Moves z first, then x, at getMovespeed units per second. The move is marked finished as
		// soon as either axis lands on its target. At speed 160 and a 0.02 s frame, the step is
		// 3.2 units, so one 32-unit cell takes 10 frames.
		if(isMoving){
			Vector3 pos=transform.position;
			bool isfinish=false;
			
			//direct表示
			charobj.transform.eulerAngles=getCharAngle(chardata.getDirect());
			// Off-screen, the position snaps and the move finishes in the same frame. The axis
			// checks below then see equal values and do nothing.
			if(!isscreen){
				//画面外ならすぐに移動
				pos.x=moveTarget.x;
				pos.z=moveTarget.z;
				transform.position=pos;
				isfinish=true;
			}
			//Z座標が目的地と違う場合、移動
			if(pos.z<moveTarget.z){
				pos.z+=gameManager.getMovespeed()*Time.deltaTime;
				if(pos.z>=moveTarget.z){
					pos.z=moveTarget.z;
					isfinish=true;
				}
				transform.position=pos;
			}else if(pos.z>moveTarget.z){
				pos.z-=gameManager.getMovespeed()*Time.deltaTime;
				if(pos.z<=moveTarget.z){
					pos.z=moveTarget.z;
					isfinish=true;
				}
				transform.position=pos;
			}
			//X座標が目的地と違う場合、移動
			if(pos.x<moveTarget.x){
				pos.x+=gameManager.getMovespeed()*Time.deltaTime;
				if(pos.x>=moveTarget.x){
					pos.x=moveTarget.x;
					isfinish=true;
				}
				transform.position=pos;
			}else if(pos.x>moveTarget.x){
				pos.x-=gameManager.getMovespeed()*Time.deltaTime;
				if(pos.x<=moveTarget.x){
					pos.x=moveTarget.x;
					isfinish=true;
				}
				transform.position=pos;
			}
			//移動終了時の処理
			if(isfinish){
				//全体制御
				isMoving=false;
				// Pairs with the increment in moveChar, so the shared count of moving characters
				// returns to its earlier value.
				gameManager.mainManager.GetComponent<dungeonManager>().movingcharnum--;
			}
		}
		// Mathf.DeltaAngle gives the signed shortest difference in degrees, so a negative value
		// means the target lies in the decreasing-yaw direction. Overshoot flips the sign and is
		// clamped to the target. Completion is only seen on a later frame, when the delta is no
		// longer negative. At that point the turn ends and UI is notified. Example: 90° to 45°
		// starts at −45.
		if(isRotation==-1){
			Vector3 angles= charobj.transform.localEulerAngles;
			if(Mathf.DeltaAngle(angles.y,angleTarget.y)<0){
				angles.y-=gameManager.getRotatespeed()*Time.deltaTime;
				if(Mathf.DeltaAngle(angles.y,angleTarget.y)>0){
					angles.y=angleTarget.y;
				}
			}else{
				angles.y=angleTarget.y;
				isRotation=0;
				UI.SendMessage ("setRotateFinish");
			}
			charobj.transform.eulerAngles=angles;
		}
		// Mirror of the branch above for increasing yaw. It stops once DeltaAngle is no longer
		// positive.
		if(isRotation==1){
			Vector3 angles= charobj.transform.localEulerAngles;
			if(Mathf.DeltaAngle(angles.y,angleTarget.y)>0){
				angles.y+=gameManager.getRotatespeed()*Time.deltaTime;
				if(Mathf.DeltaAngle(angles.y,angleTarget.y)<0){
					angles.y=angleTarget.y;
				}
			}else{
				angles.y=angleTarget.y;
				isRotation=0;
				UI.SendMessage ("setRotateFinish");
			}
			charobj.transform.eulerAngles=angles;
		}

	}
	/// <summary>
	/// Reads the grid location that chardata already holds and animates the object toward it. The
	/// location must be updated before this call. The direct argument is not read here.
	/// </summary>
	public void moveChar(int direct){
		//移動中、回転中はなにもしない
		if(isMoving){
			return;
		}
		if(isRotation!=0){
			return;
		}
		//前に移動
			if(!isMoving){
				//最初の位置を保存
				moveTarget=transform.position;
					    gameManager.mainManager.GetComponent<dungeonManager>().movingcharnum++;
					    isMoving=true;

					    xTarget=chardata.getLocationX();
					    yTarget=chardata.getLocationY();

					    // Same centring formula as init, so for block 1 the target is 32 × cell on
					    // each axis.
					    moveTarget.x = blocksize * xTarget + (chardata.block - 1)* (gameManager.block_size / 2f);
					    moveTarget.z = blocksize * yTarget - (chardata.block - 1)* (gameManager.block_size / 2f);
			}
	}

	/// <summary>
	/// Stores the receiver for the finish message and sets the target yaw. It also updates
	/// chardata's direction at once, before the turn is shown, so game logic sees the new facing
	/// immediately.
	/// </summary>
	public void moveLeft(GameObject UI,int direct){
		//移動中、回転中はなにもしない
		if(isMoving){
			return;
		}
		if(isRotation!=0){
			return;
		}
		this.UI=UI;
		//左に回転
			if(!isMoving && isRotation==0){
				angleTarget.y=getCharAngle(direct).y;
				chardata.setDirect(direct);
				
				isRotation=-1;
			}
	}

	public void moveRight(GameObject UI,int direct){
		//移動中、回転中はなにもしない
		if(isMoving){
			return;
		}
		if(isRotation!=0){
			return;
		}
		this.UI=UI;
		//右に回転
			if(!isMoving && isRotation==0){
				angleTarget.y=getCharAngle(direct).y;
				chardata.setDirect(direct);
				
				isRotation=1;
			}
	}

	/// <summary>
	/// Snaps the model to the current facing and maps each of the eight directions to a unit step,
	/// with x pointing east and z pointing north. For any other direction value, no coroutine
	/// starts and attackcharnum is left unchanged.
	/// </summary>
	public void moveMelee(){
		charobj.transform.eulerAngles=getCharAngle(chardata.getDirect());
		if(chardata.getDirect()==DIRECT.NORTH){
			StartCoroutine(actionMelee(0,1));
		}else if(chardata.getDirect()==DIRECT.NORTHEAST){
			StartCoroutine(actionMelee(1,1));
		}else if(chardata.getDirect()==DIRECT.EAST){
			StartCoroutine(actionMelee(1,0));
		}else if(chardata.getDirect()==DIRECT.SOUTHEAST){
			StartCoroutine(actionMelee(1,-1));
		}else if(chardata.getDirect()==DIRECT.SOUTH){
			StartCoroutine(actionMelee(0,-1));
		}else if(chardata.getDirect()==DIRECT.SOUTHWEST){
			StartCoroutine(actionMelee(-1,-1));
		}else if(chardata.getDirect()==DIRECT.WEST){
			StartCoroutine(actionMelee(-1,0));
		}else if(chardata.getDirect()==DIRECT.NORTHWEST){
			StartCoroutine(actionMelee(-1,1));
		}
	}
	/// <summary>
	/// Lunges charobj 24 units along the step and then brings it back to its start. Each phase
	/// waits one frame before moving. Diagonals move both axes at full speed and reach 24 together.
	/// At attack speed 240 and 0.02 s frames, the step is 4.8 units, so it takes 5 frames out and 5
	/// back.
	/// </summary>
	private IEnumerator actionMelee(float stepx,float stepz){
		if(isscreen){
			Vector3 basepos=charobj.transform.position;

			bool isfinish=false;
			do{
				yield return null;
				Vector3 pos=charobj.transform.position;
				if(!isfinish){
					pos.x+=gameManager.getAttackspeed()*Time.deltaTime*stepx;
					pos.z+=gameManager.getAttackspeed()*Time.deltaTime*stepz;
				}
				//移動ポイント超えなら修正して処理終了
				if(stepz>0){
					if(pos.z>=basepos.z+24){
						pos.z=basepos.z+24;
						isfinish=true;
					}
				}
				if(stepx>0){
					if(pos.x>=basepos.x+24){
						pos.x=basepos.x+24;
						isfinish=true;
					}
				}
				if(stepz<0){
					if(pos.z<=basepos.z-24){
						pos.z=basepos.z-24;
						isfinish=true;
					}
				}
				if(stepx<0){
					if(pos.x<=basepos.x-24){
						pos.x=basepos.x-24;
						isfinish=true;
					}
				}
				charobj.transform.position=pos;
			}while(!isfinish);
			// The flag is reset so it can be reused for the return phase. That phase moves against
			// the step until the position is back at basepos.
			isfinish=false;
			do{
				yield return null;
				Vector3 pos=charobj.transform.position;
				if(!isfinish){
					pos.x+=gameManager.getAttackspeed()*Time.deltaTime*stepx*-1;
					pos.z+=gameManager.getAttackspeed()*Time.deltaTime*stepz*-1;
				}
				//移動ポイント超えなら修正して処理終了
				if(stepx>0){
					if(pos.x<=basepos.x){
						pos.x=basepos.x;
						isfinish=true;
					}
				}
				if(stepx<0){
					if(pos.x>=basepos.x){
						pos.x=basepos.x;
						isfinish=true;
					}
				}
				if(stepz>0){
					if(pos.z<=basepos.z){
						pos.z=basepos.z;
						isfinish=true;
					}
				}
				if(stepz<0){
					if(pos.z>=basepos.z){
						pos.z=basepos.z;
						isfinish=true;
					}
				}
				charobj.transform.position=pos;
			}while(!isfinish);
		}
		// Runs whether or not the animation played, so the attack count still drops for an
		// off-screen character.
		gameManager.mainManager.GetComponent<dungeonManager>().attackcharnum--;
	}
	
	/// <summary>
	/// Snaps the facing and starts the projectile coroutine with the unit step for the current
	/// direction. It uses the same eight-way mapping as moveMelee.
	/// </summary>
	public void moveIndirect(Vector3[] startpos,Vector3[] targetpos,string bulletname,List<CharData> landchar){
		charobj.transform.eulerAngles=getCharAngle(chardata.getDirect());


		if(chardata.getDirect()==DIRECT.NORTH){
			StartCoroutine(actionIndirect(0,1,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.NORTHEAST){
			StartCoroutine(actionIndirect(1,1,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.EAST){
			StartCoroutine(actionIndirect(1,0,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.SOUTHEAST){
			StartCoroutine(actionIndirect(1,-1,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.SOUTH){
			StartCoroutine(actionIndirect(0,-1,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.SOUTHWEST){
			StartCoroutine(actionIndirect(-1,-1,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.WEST){
			StartCoroutine(actionIndirect(-1,0,startpos,targetpos,bulletname,landchar));
		}else if(chardata.getDirect()==DIRECT.NORTHWEST){
			StartCoroutine(actionIndirect(-1,1,startpos,targetpos,bulletname,landchar));
		}
	}
	/// <summary>
	/// startpos and targetpos are parallel arrays, with one bullet per start point. Every bullet
	/// flies along the facing step at bullet speed. A bullet counts as finished once any moving
	/// axis reaches its own target. After that it is only clamped and no longer advanced.
	/// </summary>
	private IEnumerator actionIndirect(float stepx,float stepz,Vector3[] startpos,Vector3[] targetpos,string bulletname,List<CharData> landchar){
		if(isscreen){
			GameObject[] bulletobj; 
			int objnum=startpos.Length;
			bulletobj=new GameObject[objnum];
			bool[] isfinish=new bool[startpos.Length];
			for(int loopCnt=0;loopCnt<objnum;loopCnt++){
				bulletobj[loopCnt]=(GameObject)Instantiate(Resources.Load("Prefab/Bullet/"+bulletname));
				bulletobj[loopCnt].transform.position=startpos[loopCnt];
				bulletobj[loopCnt].transform.eulerAngles=getCharAngle(chardata.getDirect());
				isfinish[loopCnt]=false;
			}
			
			// With zero start points there is nothing to wait for. The loop then exits after one
			// frame and nothing is destroyed.
			bool isallfinish=true;
			do{
				yield return null;
				for(int loopCnt=0;loopCnt<objnum;loopCnt++){
					Vector3 pos=bulletobj[loopCnt].transform.position;
					if(!isfinish[loopCnt]){
						pos.x+=gameManager.getBulletspeed()*Time.deltaTime*stepx;
						pos.z+=gameManager.getBulletspeed()*Time.deltaTime*stepz;
					}
					//移動ポイント超えなら修正して処理終了
					if(stepz>0){
						if(pos.z>=targetpos[loopCnt].z){
							pos.z=targetpos[loopCnt].z;
							isfinish[loopCnt]=true;
						}
					}
					if(stepx>0){
						if(pos.x>=targetpos[loopCnt].x){
							pos.x=targetpos[loopCnt].x;
							isfinish[loopCnt]=true;
						}
					}
					if(stepz<0){
						if(pos.z<=targetpos[loopCnt].z){
							pos.z=targetpos[loopCnt].z;
							isfinish[loopCnt]=true;
						}
					}
					if(stepx<0){
						if(pos.x<=targetpos[loopCnt].x){
							pos.x=targetpos[loopCnt].x;
							isfinish[loopCnt]=true;
						}
					}
					bulletobj[loopCnt].transform.position=pos;
				}
				isallfinish=true;
				for(int isfinishNum=0;isfinishNum<objnum;isfinishNum++){
					if(!isfinish[isfinishNum]){
						isallfinish=false;
					}
				}
			}while(!isallfinish);
			// The bullets are removed only after all of them have arrived, so the earlier ones
			// wait at their targets.
			for(int loopCnt=0;loopCnt<objnum;loopCnt++){
				Destroy(bulletobj[loopCnt]);
			}
		}
		gameManager.mainManager.GetComponent<dungeonManager>().attackcharnum--;
	}
	public void moveRolling(){
		StartCoroutine(actionRolling());
	}
	/// <summary>
	/// Spins charobj one full turn about y and then restores the starting yaw. The turned amount is
	/// summed in startang instead of being read back from the Euler angle, because that angle wraps
	/// at 360. At 720°/s and 0.02 s frames, the spin takes 25 frames.
	/// </summary>
	private IEnumerator actionRolling(){
		Vector3 baseang=charobj.transform.localEulerAngles;
		float startang=0;
		float endang=360;
		if(isscreen){
			Vector3 basepos=charobj.transform.position;
			
			bool isfinish=false;
			do{
				yield return null;
				Vector3 objang=charobj.transform.localEulerAngles;
				if(!isfinish){
					float addang=gameManager.getRotatespeed()*Time.deltaTime;
					objang.y +=addang;
					startang+=addang;
				}
				if(startang>=endang) {
					objang.y=baseang.y;
					isfinish=true;
				}
				charobj.transform.eulerAngles=objang;
			}while(!isfinish);
		}
		gameManager.mainManager.GetComponent<dungeonManager>().attackcharnum--;
	}
	
	/// <summary>
	/// Groups one bullet per hit character under a FallObj parent placed over each character's 3D
	/// object. It then raises the parent to y = 200, and the children move with it. Off-screen, no
	/// objects are made and fobject stays null.
	/// </summary>
	public void moveFallObject(string bulletname,List<CharData> hitchar){
		GameObject fobject = null;
		if (isscreen){
			fobject = (GameObject)Instantiate (Resources.Load ("Prefab/Bullet/FallObj"));
			for(int i=0;i<hitchar.Count;i++){
				GameObject bulletobj=(GameObject)Instantiate (Resources.Load ("Prefab/Bullet/"+bulletname));
				bulletobj.transform.position=hitchar[i].getLink3DObj().transform.position;
				bulletobj.transform.SetParent (fobject.transform);
			}
			Vector3 pos=fobject.transform.position;
			pos.y=200f;
			fobject.transform.position=pos;
		}

		
		StartCoroutine(actionFallObject(fobject));
	}
	
	/// <summary>
	/// Lowers the group at bullet speed until the parent's y drops below −50, then destroys it
	/// together with its children.
	/// </summary>
	private IEnumerator actionFallObject(GameObject fallobj){
		if(isscreen){
			do{
				yield return null;
				Vector3 pos=fallobj.transform.position;
				pos.y-=gameManager.getBulletspeed()*Time.deltaTime;
				fallobj.transform.position=pos;
			}while(fallobj.transform.position.y>-50f);
			Destroy(fallobj);
		}
		gameManager.mainManager.GetComponent<dungeonManager>().attackcharnum--;
	}

	/// <summary>
	/// Shows a damage pop-up over this character, but only while it is on-screen. num offsets the
	/// sorting order, so the pop-up for a higher num is drawn further back.
	/// </summary>
	public void showDamage2(int num,int nummax,int damage,int weakpoint,int direct,string effectimage,string effectimage2,string effectimage3, string sound,int criticalmiss){
		//画面を表示している状態の時にのみ行う。
		if(isscreen){
			//ダメージ表示オブジェクト
			GameObject go=Instantiate(gameManager.mainManager.GetComponent<dungeonManager>().effectdamage);
			//表示する順番をずらす
			go.transform.Find("Canvas").GetComponent<Canvas>().sortingOrder-=num;
			//表示解像度に合わせる
			//画面サイズによってスケールを変更する
			float scale=1;
			// The scale fits a 360×640 reference. It uses the smaller ratio: 1080×1920 gives 3,
			// and 1080×1600 gives min(3, 2.5) = 2.5.
			float scalex=UnityEngine.Screen.width/360f;
			float scaley=UnityEngine.Screen.height/640f;
			if(scalex< scaley){
				scale=scalex;
			}else{
				scale=scaley;
			}
			//オートバトルの場合は大きく表示
			if(gameManager.systemData.cameramode==2){
				scale*=3;
			}
			Vector3 scalevec;
			scalevec=go.transform.Find("Canvas/Image").GetComponent<RectTransform>().localScale;
			scalevec.x*=scale;
			scalevec.y*=scale;
			go.transform.Find("Canvas/Image").GetComponent<RectTransform>().localScale=scalevec;
			scalevec=go.transform.Find("Canvas/Image2").GetComponent<RectTransform>().localScale;
			scalevec.x*=scale;
			scalevec.y*=scale;
			go.transform.Find("Canvas/Image2").GetComponent<RectTransform>().localScale=scalevec;
			scalevec=go.transform.Find("Canvas/Image3").GetComponent<RectTransform>().localScale;
			scalevec.x*=scale;
			scalevec.y*=scale;
			go.transform.Find("Canvas/Image3").GetComponent<RectTransform>().localScale=scalevec;
			//フォントサイズ
			int fsize=go.transform.Find("Canvas/Text").GetComponent<Text>().fontSize;
			fsize=(int)(fsize*scale);
			go.transform.Find("Canvas/Text").GetComponent<Text>().fontSize=fsize;
			//位置
			Vector2 pos=RectTransformUtility.WorldToScreenPoint(Camera.main,transform.position);
			go.transform.Find("Canvas/Image").GetComponent<RectTransform>().anchoredPosition=pos;
			go.transform.Find("Canvas/Image2").GetComponent<RectTransform>().anchoredPosition=pos;
			go.transform.Find("Canvas/Image3").GetComponent<RectTransform>().anchoredPosition=pos;
			go.transform.Find("Canvas/Text").GetComponent<RectTransform>().anchoredPosition=pos;
			//文字をセットする
			string str=string.Empty;
			Color col=Color.black;
			// Positive damage is red-toned, with the hue chosen by weakpoint. Negative damage is
			// shown as a positive number in blue, so −15 displays "15". With zero damage,
			// criticalmiss selects the text: 2 gives an empty string, −1 "miss", −2 "guard" and −3
			// "avoid". Any other zero case leaves an empty black string.
			if(damage>0){
				str=string.Empty+damage;
				if(weakpoint==1){
                    col = new Color(1f, 0f, 0.5f);
				}else if(weakpoint==-1){
                    col = new Color(1f, 0.5f, 0f);
                }else{
                    col = new Color(1f, 0.5f, 0.5f);
                }
			}else if(damage<0){
				str=string.Empty+damage*-1;
				col=new Color( 0, 0.5f,1);
			}else if(damage==0 && criticalmiss==2){
				str=string.Empty;
			}else if(damage==0 && criticalmiss==-1){
				str="miss";
				col=new Color(1,0.5f,1);
			}else if(damage==0 && criticalmiss==-2){
				str="guard";
				col=new Color(0.5f, 0.5f, 1);
			}else if(damage==0 && criticalmiss==-3){
				str="avoid";
				col=new Color(0, 0.5f, 0);
			}
			//表示のコールバック
			go.GetComponent<effect>().showDamage(str,col,sound,effectimage,effectimage2,effectimage3,criticalmiss,chardata,direct,num );
			// Cleared only in the on-screen path, after the pop-up has been handed its data.
			chardata.setIsAttacked(false);
		}
	}
	/// <summary>
	/// Waits getWaitTime(0.5f), then branches. The hero plays its down animation and is kept. A
	/// boss or any other character squashes flat, with x and z shrinking and y growing at block × 2
	/// per second, and is then destroyed. A block-1 character at scale 1 takes about half a second.
	/// </summary>
	public IEnumerator delCharObj(){
		yield return new WaitForSeconds(gameManager.getWaitTime(0.5f));
		if(chardata.getID()=="Hero"){
			bodyanimator.Play("HeroDown");
			soundManager.playSE("down");
		}else if(chardata.getType()=="BOSS"){
			soundManager.playSE("bossdefeat");
			gameManager.mainManager.GetComponent<dungeonManager>().showBossDefeat(chardata);
			// The loop ends when x reaches 0 after clamping, or at once if the object goes
			// off-screen.
			while( charobj.transform.localScale.x >0 && isscreen){
				Vector3 scale=charobj.transform.localScale;
				float val=chardata.block*2*Time.deltaTime;
				scale.x-=val;
				scale.y+=val;
				scale.z-=val;
				if(scale.x<0){
					scale.x=0;
				}
				charobj.transform.localScale=scale;
				yield return null;
			}
			// The boss branch destroys the object without touching killedcharnum. Only the
			// ordinary branch below decrements it.
			Destroy(gameObject);
		}else{
			soundManager.playSE("delchar");
			while( charobj.transform.localScale.x >0 && isscreen){
				Vector3 scale=charobj.transform.localScale;
				float val=chardata.block*2*Time.deltaTime;
				scale.x-=val;
				scale.y+=val;
				scale.z-=val;
				if(scale.x<0){
					scale.x=0;
				}
				charobj.transform.localScale=scale;
				yield return null;
			}
			gameManager.mainManager.GetComponent<dungeonManager>().killedcharnum--;
		
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// Only the hero has a standby animation to return to.
	/// </summary>
	public void standupCharObj(){
		if(chardata.getID()=="Hero"){
			bodyanimator.Play("HeroStandby0");
		}
	}
	/// <summary>
	/// Turns the shadow on and sizes it for floating or grounded. The base size is the shadow's
	/// current z scale, but the hero always uses 5. For the hero, the air bubble is shown only when
	/// the dungeon's airpocket is above 0.
	/// </summary>
	public void setFloatmode(bool isfloat){
		shadowobj.SetActive(true);
		
		//元のサイズを探す
		float baseScale = shadowobj.transform.localScale.z;
		//エアポケットの有無で空気の泡を変更する。
		if(chardata.getID()=="Hero"){
			baseScale=5;
			if(gameManager.mainManager.GetComponent<dungeonManager>().dungeondata.airpocket>0){
				airobj.SetActive(true);
			}else{
				airobj.SetActive(false);
			}
		}
		if(floatanimator!=null){
			if(isfloat){
				floatanimator.Play("FloatOn");
				float scale=shadowobj.transform.localScale.x;
				//浮いている時は少し小さくする
				scale=baseScale/1.5f;
				shadowobj.transform.localScale=new Vector3(scale,scale,baseScale);
			}else{
				floatanimator.Play("FloatOff");
				
				shadowobj.transform.localScale=new Vector3(baseScale,baseScale,baseScale);
			}
		}
	}
	public void jump(){
		if(floatanimator!=null){
			floatanimator.Play("Jump");
		}
	}
	public void landing(){
		if(floatanimator!=null){
			floatanimator.Play("Landing");
		}
	}
	/// <summary>
	/// Hides the shadow along with the fall animation, but only when a floatanimator exists.
	/// </summary>
	public void fall(){
		if(floatanimator!=null){
			floatanimator.Play("Fall");
			shadowobj.SetActive(false);
		}
	}
	//行動対象のアイコンを表示
	public void setSquare(bool isshow){
		square.SetActive(isshow);
	}
	/// <summary>
	/// Transform.Find looks up a child by name. Only the first match is destroyed.
	/// </summary>
	public void delStatusEffect(string id){
		if(transform.Find(id)!=null){
			Destroy(transform.Find(id).gameObject);
		}
	}
	// 向きから角度を計算
	private Vector3 getCharAngle(int chardirect){
		if(chardirect==DIRECT.NORTH){
			return new Vector3(0,0,0);
		}else if(chardirect==DIRECT.NORTHEAST){
			return new Vector3(0,45,0);
		}else if(chardirect==DIRECT.EAST){
			return new Vector3(0,90,0);
		}else if(chardirect==DIRECT.SOUTHEAST){
			return new Vector3(0,135,0);
		}else if(chardirect==DIRECT.SOUTH){
			return new Vector3(0,180,0);
		}else if(chardirect==DIRECT.SOUTHWEST){
			return new Vector3(0,225,0);
		}else if(chardirect==DIRECT.WEST){
			return new Vector3(0,270,0);
		}else if(chardirect==DIRECT.NORTHWEST){
			return new Vector3(0,315,0);
		}
		return new Vector3(0,0,0);
	}
}
