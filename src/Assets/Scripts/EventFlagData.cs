/*
 * A plain data object holding one event's progress number.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*
 * イベントフラグ（PlayData.eventFlagの値）
 */
public class EventFlagData {
	public int flag;	//進行度 0:未発生

	public EventFlagData () {
	}
}
