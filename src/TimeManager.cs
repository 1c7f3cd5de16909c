/*
 * Keeps a game clock in whole seconds that advances with frame time and is corrected from a time
 * server. Awake seeds the static CurrentTime from the last stored value, and Start asks the server
 * for the current time. Update adds one second whenever a second of frame time has passed, writes
 * the value back to UserDataManager and raises Timer. A successful sync replaces CurrentTime and
 * then raises three groups of sync callbacks in a fixed order. Static helpers format second counts
 * as clock or calendar text.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimeManager : MonoBehaviour {
	
	public delegate void EventHandler(long time);
	/// <summary>
	/// Raised once per counted second with the new CurrentTime; the add and remove methods ignore
	/// null handlers.
	/// </summary>
	private event EventHandler Timer;
	
	public void AddTimerHandler(EventHandler timer) {
		if (timer != null)
			Timer += timer;
	}
	
	public void RemoveTimerHandler(EventHandler timer) {
		if (timer != null)
			Timer -= timer;
	}
	
	private event EventHandler afterSync;
	
	/// <summary>
	/// Unlike AfterSyncOnce, this never calls the handler at once, even when already synced; it
	/// waits for the next successful sync, after which the whole group is cleared.
	/// </summary>
	public void AfterSync(EventHandler sync) {
		afterSync += sync;
	}
	
	private event EventHandler afterSyncOnce;

	/// <summary>
	/// Before the first successful sync the handler is queued and runs once; after it, the handler
	/// runs immediately with the current time.
	/// </summary>
	public void AfterSyncOnce (EventHandler sync) {
		if (IsSynced)
			sync (CurrentTime);
		else
			afterSyncOnce += sync;
	}
	
	private event EventHandler afterEverySync;

	/// <summary>
	/// These handlers are never cleared, so each successful sync calls them again.
	/// </summary>
	public void AfterEverySync (EventHandler sync) {
		afterEverySync += sync;
	}
	
	public string timeServer = "http://clock.example";
	
	/// <summary>
	/// Seconds of frame time left before the next tick; it starts at 0, so the first Update ticks
	/// at once.
	/// </summary>
	private float delay;

	// Use this for initialization
	void Awake() {
		Instance = this;
		IsSynced = false;
		// Seeding from the stored value lets the clock keep counting before the server answers,
		// and even when it never does.
		CurrentTime = UserDataManager.LastPlayedTime;
	}
	
	void Start () {
		SyncTime();
	}
	
	// Update is called once per frame
	void Update () {
		// The leftover is carried over rather than reset, so a long frame is made up over later
		// frames at one tick per frame: delay 0.3 with a frame of 0.5 gives -0.2, one tick, then
		// 0.8.
		delay -= Time.deltaTime;
		if (delay <= 0)	{
			CurrentTime += 1;
			UserDataManager.LastPlayedTime = CurrentTime;
			delay += 1;
			if (Timer != null)
				Timer(CurrentTime);	
			UserDataManager.PlayTime ++;
		}
	}
	
	public static int BonusInterval = 1000000;
	public static bool IsBonus {
		get {
			// BonusTime 0 means never set; the first sync seeds it to CurrentTime minus
			// BonusInterval, so the bonus is available at once.
			return TimeManager.CurrentTime - UserDataManager.BonusTime >= BonusInterval;
		}
	}
	
	public static int EventInterval = 1000000;
	public static bool IsEvent {
		get {
			// Uses a strict comparison, unlike IsBonus. The first sync seeds EventTime to
			// CurrentTime - 333333, so this turns true after 666668 more seconds.
			return TimeManager.CurrentTime - UserDataManager.EventTime > EventInterval;
		}
	}
	
	public static TimeManager Instance { get; private set; }
	
	public bool IsSynced { get; private set; }
	/// <summary>
	/// Static, so it can be read without Instance, while IsSynced belongs to the component.
	/// </summary>
	public static long CurrentTime { get; private set; }
	public static long PausedTime { get; private set; }
	
	public void OnApplicationPause(bool paused) {
		if (paused) {
			// On resume a new sync is started, so CurrentTime jumps to the server value rather
			// than counting the paused span.
			PausedTime = CurrentTime;
		}
		else {
			this.SyncTime();
		}
	}
	
	public void SyncTime() {
		StartCoroutine(Sync());
	}
	
	private IEnumerator Sync() {
		WWW www = new WWW(timeServer);					
		yield return www;
		long time = 0;
		// On a failed request or a non-numeric reply, nothing changes and no callback runs;
		// IsSynced stays as it was.
		if (!long.TryParse(www.text, out time)) { www.Dispose(); yield break; }

		// CurrentTime is set before any callback runs, so handlers see the server time.
		CurrentTime = time;
		
		if (!IsSynced) {
			IsSynced = true;
			if (afterSyncOnce != null) {
				afterSyncOnce(CurrentTime);
				afterSyncOnce = null;
			}
		}
		
		if (this.afterSync != null) {
			afterSync(CurrentTime);
			afterSync = null;
		}
		
		if (afterEverySync != null) {
			afterEverySync(CurrentTime);
		}
		
		// A zero value marks a time that was never stored; these seeds run after the callbacks.
		if (UserDataManager.BonusTime == 0)
			UserDataManager.BonusTime = CurrentTime - BonusInterval;
		if (UserDataManager.EventTime == 0)
			UserDataManager.EventTime = CurrentTime - EventInterval/3;
		
		UserDataManager.LastPlayedTime = CurrentTime;
		
		Debug.Log(www.text);
		www.Dispose();
	}
	
	public static int GetHour(long time) {
		// Gives total hours without wrapping at 24: 90061 gives 25, and HMS formats it as
		// "25:01:01".
		return (int)(time/3600);
	}
	
	public static int GetMinute(long time, bool over = false) {
		// With over, the whole count is returned in minutes (90061 gives 1501); otherwise only the
		// minutes within the hour (1).
		if (over) return (int)time/60;
		else return (int)(time/60)%60;
	}
	
	public static int GetSecond(long time) {
		return (int)(time)%60;
	}
	
	public static string CurrentTimeString() {
		// Reads the device clock, not CurrentTime.
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}
	
	public enum TimeFormat {
		HM,
		HMS,
		MS,
		Date,
		DateTime,
		Cooltime
	}
	
	public static string ToString(long time) {
		return ToString(time, TimeFormat.DateTime);
	}
	
	public static string ToString(long time, TimeFormat type) {
		return ToString(time, type, false);
	}
	
	public static string ToString(long time, TimeFormat type, bool local)
	{
		switch (type) {
		case TimeFormat.HM:
			return string.Format ("{0:00}:{1:00}", GetHour (time), GetMinute (time));
		case TimeFormat.HMS:
			return string.Format ("{0:00}:{1:00}:{2:00}", GetHour (time), GetMinute (time), GetSecond (time));
		case TimeFormat.Date:
			// Treats time as seconds since 1970-01-01. The result's Kind is Unspecified, and
			// ToLocalTime treats that as UTC.
			var dt = new DateTime (new DateTime (1970, 1, 1).Ticks + time * TimeSpan.TicksPerSecond);
			if (local)
				dt = dt.ToLocalTime ();
			return dt.ToString("yyyy-MM-dd");
		case TimeFormat.DateTime:
			var dt2 = new DateTime (new DateTime (1970, 1, 1).Ticks + time * TimeSpan.TicksPerSecond);
			if (local)
				dt2 = dt2.ToLocalTime ();
			return dt2.ToString("yyyy-MM-dd HH:mm:ss");
		case TimeFormat.MS:
			return string.Format ("{0:00}:{1:00}", GetMinute (time), GetSecond (time));
		case TimeFormat.Cooltime:
			// Cooltime has no long format here and falls through to the plain number.
			break;
		}
		return time.ToString ();
	}
	
	public static string ToString(float time, TimeFormat type) {
		// Cooltime drops the leading zero fields: 3725 gives "01:02:05" and 65 gives "01:05".
		// Under a minute, the raw float is shown rounded, so 7.6 gives "8" and 0.4 gives "0.4".
		switch (type) {
		case TimeFormat.Cooltime:
			var ltime = (long)time;
			var hour = GetHour(ltime);
			var minute = GetMinute(ltime);
			var second = GetSecond(ltime);
			if (hour > 0) {
				return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
			} else if (minute > 0) {
				return string.Format("{0:00}:{1:00}", minute, second);
			} else if (second > 0) {
				return time.ToString ("N0");
			} else
				return time.ToString ("N1");
		}
		return time.ToString ();
	}
}
