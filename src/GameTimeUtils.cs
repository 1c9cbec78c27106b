/*
 * Sorts the local clock hour into a day type and, once started, checks it every ten seconds so
 * that a registered callback fires when the type changes. Start records the current day type
 * before it launches the polling coroutine, so the callback fires only on a real change. The
 * coroutine invokes the stored delegate directly, so it must be set before the first change
 * happens. A separate static helper picks a motion code from the clock.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameTimeUtils : MonoBehaviour {
	
	private OnDayTypeChangeDelegate onDayTypeChangeDelegate;
	private DayType dayType;
	
	private void Start () {
		StartCoroutine(SetTimeOnStart());
		this.dayType = GetNowDayType();
		StartCoroutine(CheckDayTimeCoroutine());
	}
	
	private void Update () {
		
	}
	
	private IEnumerator SetTimeOnStart() {
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Hours 0–6 and 18–23 give night, 7–11 give morning and 12–17 give evening; for example, 17:59
	/// gives evening and 18:00 gives night.
	/// </summary>
	public static DayType GetNowDayType () {
		
		DateTime now = DateTime.Now;
		
		if (now.Hour < 7) {
			return DayType.DayTypeNight;
		} else if (now.Hour < 12) {
			return DayType.DayTypeMorning;
		} else if (now.Hour < 18) {
			return DayType.DayTypeEvening;
		} else {
			return DayType.DayTypeNight;	
		}
	}
	
	/// <summary>
	/// Each run waits ten seconds, compares the day type, then starts a fresh copy of itself, so
	/// the checks keep repeating while the component can run coroutines.
	/// </summary>
	private IEnumerator CheckDayTimeCoroutine () {
		yield return new WaitForSeconds(10.0f);
		
		DayType dayTypeNow = GetNowDayType();
		if (dayTypeNow != this.dayType) {
			this.dayType = dayTypeNow;
			this.onDayTypeChangeDelegate();
		}
		
		StartCoroutine(CheckDayTimeCoroutine());
	}
	
	public void SetOnDayTypeChangeDelegate (OnDayTypeChangeDelegate _delegate) {
		this.onDayTypeChangeDelegate = _delegate;
	}
	
	public const int MoffunMotionTypeNone = 0;
	public const int MoffunMotionTypeSmart = 1;
	public const int MoffunMotionTypeStudy = 2;
	public const int MoffunMotionTypeSleepy = 3;
	public const int MoffunMotionTypeFriend = 4;
	
	/// <summary>
	/// From 23:00 through 06:59 the result is always sleepy. At other times the key joins the date,
	/// the time to the minute and which quarter of the minute the seconds fall in (0–3), so the
	/// result holds steady within each 15-second slot. The hash mod 100 then chooses: below 45
	/// gives none, 45–89 gives smart or study, and 90–99 gives a friend code.
	/// </summary>
	public static int GetNowMoffunMotion () {
		
		DateTime now = DateTime.Now;
		
		if (now.Hour >= 23 || now.Hour <= 6) {
			return MoffunMotionTypeSleepy;
		} else {
			string key = now.ToShortDateString() + now.ToShortTimeString() + (now.Second / 15);
			int hash = Math.Abs(key.GetHashCode()) % 100;
			if (hash < 45) {
				// no motion
				return MoffunMotionTypeNone;
			} else if (hash < 90) {
				// hash*hash is even exactly when hash is even, so 46 gives smart and 47 gives
				// study.
				if ((hash * hash) % 2 == 0) {
					return MoffunMotionTypeSmart;
				} else {
					return MoffunMotionTypeStudy;
				}
			} else {
				// Friend codes start at MoffunMotionTypeFriend and run FRIEND_NUM values upward.
				return MoffunMotionTypeFriend + Math.Abs(key.GetHashCode()) % FriendDataUtils.FRIEND_NUM;
			}
		}
		
	}
	
	public delegate void OnDayTypeChangeDelegate ();
}
