/*
 * Wraps SecurityPlayerPrefs as a typed key-value store for player data, with one static in-memory
 * cache per value type holding Obscured values. Getters fill their cache from the store on a miss,
 * and from then on answer from the cache. Setters write the store first, then the cache, then call
 * the per-key callbacks registered for that key. Named properties and indexed methods wrap fixed
 * keys or keys built from format strings with an index, and the nested classes give indexer access
 * to such key families. TimeManager reads and writes the time values kept here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

public class UserDataManager {
	public const string KEY_UNIQUE_ID 		= "soldefen_unique_id";
	public const string KEY_COIN 			= "coin";
	private const string KEY_ENERGY 		= "energy";
	private const string KEY_DATE 			= "date";
	private const string KEY_HIGHSCORE		= "highscore";
	private const string KEY_UPGRADE		= "upgrade";
	private const string KEY_UPGRADE_DICE	= "upgrade_dice";
	private const string KEY_UPGRADE_HEART	= "upgrade_heart";
	/// <summary>
	/// Keys containing {0} are completed with String.Format and an index, so each index gets its
	/// own stored value.
	/// </summary>
	private const string KEY_GIRL_OPENED 	= "girl_opened_{0}";
	private const string KEY_GIRL_CLEARED 	= "girl_cleared_{0}";
	private const string KEY_GIRL_DATE 		= "girl_date_{0}";
	private const string KEY_BONUS_TIME 	= "bonus_time";
	private const string KEY_EVENT_TIME 	= "event_time";
	private const string KEY_LAST_PLAYED_TIME 	= "last_played_time";
	private const string KEY_PLAY_TIME 	= "play_time";
	private const string KEY_BABY_OPENED	= "baby_opened_{0}";
	private const string KEY_USED_COINS	= "used_coins";
	private const string KEY_BOUGHT_ITEM_COUNT 	= "bought_item_count_{0}";
	private const string KEY_PREMIUM	= "premium";
	private const string KEY_NICKNAME	= "nickname";
	private const string KEY_GIRL_CLOTHES 		= "girl_clothes_{0}";
	private const string KEY_MISSION 		= "mission_{0}";
	private const string KEY_ROOM 		= "room_{0}";
		
	private const string KEY_INVEN_COUNT		= "inven_count";
	/// <summary>
	/// The index is zero-padded to four digits, so index 7 becomes "inven_0007".
	/// </summary>
	private const string KEY_INVEN			= "inven_{0:0000}";
	private const string KEY_INVEN_DURABILITY	= "inven_durability_{0:0000}";
	private const string KEY_SLOT			= "slot_{0}";
	
	/// <summary>
	/// A key present in a cache is served without reading the store. The caches are separate, so
	/// the same key read with two types is cached twice.
	/// </summary>
	private static Dictionary<string, ObscuredBool> cacheBool = new Dictionary<string, ObscuredBool> ();
	private static Dictionary<string, ObscuredInt> cacheInt = new Dictionary<string, ObscuredInt> ();
	private static Dictionary<string, ObscuredLong> cacheLong = new Dictionary<string, ObscuredLong> ();
	private static Dictionary<string, ObscuredString> cacheString = new Dictionary<string, ObscuredString> ();
	private static Dictionary<string, ObscuredFloat> cacheFloat = new Dictionary<string, ObscuredFloat> ();
	private static Dictionary<string, ObscuredDouble> cacheDouble = new Dictionary<string, ObscuredDouble> ();
	
	/// <summary>
	/// Overwritten from the store on every GetUniqueID call; it is not used to skip the lookup.
	/// </summary>
	private static string uniqueID = null;
	
	public static string GetUniqueID() {
		// An empty result means no ID has been stored, and a new one is generated.
		uniqueID = GetString(KEY_UNIQUE_ID, String.Empty);
		
		if (uniqueID.Length == 0) {
			System.Random r = new System.Random();
			// The reference time is 08:00 UTC, not midnight, so the count is eight hours below the
			// usual Unix seconds.
			System.DateTime dt = new System.DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
			double asTotalSeconds = (System.DateTime.UtcNow - dt).TotalSeconds;
			
			// Concatenates the language name with three hex numbers: seconds since the epoch
			// above, Time.time in microseconds, and a random value below 1000000000.
			// Convert.ToInt32 throws if the seconds exceed int range.
			uniqueID = Application.systemLanguage + String.Format("{0:X}", Convert.ToInt32(asTotalSeconds)) + String.Format("{0:X}", Convert.ToInt64(Time.time*1000000)) + String.Format("{0:X}", r.Next(1000000000));
			Debug.Log ("Generated Unique ID: " + uniqueID);
			SetString(KEY_UNIQUE_ID, uniqueID);
			// Saving right away keeps later calls returning the same stored ID.
			SecurityPlayerPrefs.Save();
		}
		
		return uniqueID;
	}
	
	public delegate void OnValueChanged (object value); 
	/// <summary>
	/// Handlers take the value boxed as object; every typed setter calls them for its key.
	/// </summary>
	private static Dictionary<string, OnValueChanged> callbacks = new Dictionary<string, OnValueChanged> ();
	
	/// <summary>
	/// Drops the key from each cache that holds it and reloads it from the store through the
	/// overloads whose default is 0, false or empty. No callbacks are raised.
	/// </summary>
	public static void Invalidate(string key) {
		if (cacheBool.ContainsKey(key)) {
			cacheBool.Remove(key);
			GetBool(key);
		}
		if (cacheInt.ContainsKey(key)) {
			cacheInt.Remove(key);
			GetInt(key);
		}
		if (cacheLong.ContainsKey(key)) {
			cacheLong.Remove(key);
			GetLong(key);
		}
		if (cacheString.ContainsKey(key)) {
			cacheString.Remove(key);
			GetString(key);
		}
		if (cacheFloat.ContainsKey(key)) {
			cacheFloat.Remove(key);
			GetFloat(key);
		}
		if (cacheDouble.ContainsKey(key)) {
			cacheDouble.Remove(key);
			GetDouble(key);
		}
	}
	
	/// <summary>
	/// Only the caches are emptied; registered callbacks stay, and the next reads go back to the
	/// store.
	/// </summary>
	public static void ClearCache() {
		cacheBool.Clear();
		cacheInt.Clear();
		cacheLong.Clear();
		cacheString.Clear();
		cacheFloat.Clear();
		cacheDouble.Clear();
	}
	
	public static void AddValueChangedHandler (string key, OnValueChanged callback) {
		// A null entry is added first so that += has a slot; combining null with a handler yields
		// just that handler.
		if (!callbacks.ContainsKey(key)) {
			callbacks.Add(key, null);
		}
		callbacks [key] += callback;
	}
	public static void RemoveValueChangedHandler (string key, OnValueChanged callback) {
		if (!callbacks.ContainsKey(key)) {
			return;
		}
		// Removing the last handler leaves a null entry, which Callback skips.
		callbacks [key] -= callback;
	}
	public static void SetValueChangedHandler (string key, OnValueChanged callback) {
		if (!callbacks.ContainsKey(key)) {
			callbacks.Add(key, null);
		}
		// Replaces every handler on the key; passing null silences it.
		callbacks [key] = callback;
	}
	private static void Callback (string key, object value) {
		if (callbacks.ContainsKey(key) && callbacks[key] != null) {
			callbacks [key] (value);
		}
	}
	
	public delegate void OnIntValueChanged (int value); 
	/// <summary>
	/// Called only by SetInt, after the generic callbacks for the same key.
	/// </summary>
	private static Dictionary<string, OnIntValueChanged> callbacksInt = new Dictionary<string, OnIntValueChanged> ();
	public static void AddIntValueChangedHandler (string key, OnIntValueChanged callback) {
		if (!callbacksInt.ContainsKey(key)) {
			callbacksInt.Add(key, null);
		}
		callbacksInt [key] += callback;
	}
	public static void RemoveIntValueChangedHandler (string key, OnIntValueChanged callback) {
		if (!callbacksInt.ContainsKey(key)) {
			return;
		}
		callbacksInt [key] -= callback;
	}
	public static void SetIntValueChangedHandler (string key, OnIntValueChanged callback) {
		if (!callbacksInt.ContainsKey(key)) {
			callbacksInt.Add(key, null);
		}
		callbacksInt [key] = callback;
	}
	private static void CallbackInt (string key, int value) {
		if (callbacksInt.ContainsKey(key) && callbacksInt[key] != null) {
			callbacksInt [key] (value);
		}
	}
	
	
	public delegate void OnFloatValueChanged (float value); 
	/// <summary>
	/// Called only by SetFloat, after the generic callbacks.
	/// </summary>
	private static Dictionary<string, OnFloatValueChanged> callbacksFloat = new Dictionary<string, OnFloatValueChanged> ();
	public static void AddFloatValueChangedHandler (string key, OnFloatValueChanged callback) {
		if (!callbacksFloat.ContainsKey(key)) {
			callbacksFloat.Add(key, null);
		}
		callbacksFloat [key] += callback;
	}
	public static void RemoveFloatValueChangedHandler (string key, OnFloatValueChanged callback) {
		if (!callbacksFloat.ContainsKey(key)) {
			return;
		}
		callbacksFloat [key] -= callback;
	}
	public static void SetFloatValueChangedHandler (string key, OnFloatValueChanged callback) {
		if (!callbacksFloat.ContainsKey(key)) {
			callbacksFloat.Add(key, null);
		}
		callbacksFloat [key] = callback;
	}
	private static void CallbackFloat (string key, float value) {
		if (callbacksFloat.ContainsKey(key) && callbacksFloat[key] != null) {
			callbacksFloat [key] (value);
		}
	}
	
	public static int GetInt (string key) {
		return GetInt (key, 0);
	}
	public static int GetInt (string key, int defaultValue) {
		if (!cacheInt.ContainsKey (key)) {
			// The default matters only on a cache miss: once GetInt("x", 5) has cached its result,
			// a later GetInt("x", 7) returns the cached value.
			cacheInt [key] = SecurityPlayerPrefs.GetInt (key, defaultValue);
		}
		return cacheInt [key];
	}
	public static void SetInt (string key, int value) {
		// Writing store and cache before the callbacks lets a handler that reads the key see the
		// new value.
		SecurityPlayerPrefs.SetInt (key, value);
		cacheInt [key] = value;
		
		Callback(key, value);
		CallbackInt (key, value);
	}
		
	public static float GetFloat (string key) {
		return GetFloat (key, 0f);
	}
	public static float GetFloat (string key, float defaultValue) {
		if (!cacheFloat.ContainsKey (key)) {
			cacheFloat [key] = SecurityPlayerPrefs.GetFloat (key, defaultValue);
		}
		return cacheFloat [key];
	}
	public static void SetFloat (string key, float value) {
		SecurityPlayerPrefs.SetFloat (key, value);
		cacheFloat [key] = value;
		
		Callback(key, value);
		CallbackFloat (key, value);
	}
		
	public static string GetString (string key) {
		return GetString (key, string.Empty);
	}
	public static string GetString (string key, string defaultValue) {
		if (!cacheString.ContainsKey (key)) {
			cacheString [key] = SecurityPlayerPrefs.GetString (key, defaultValue);
		}
		return cacheString [key];
	}
	public static void SetString (string key, string value) {
		SecurityPlayerPrefs.SetString (key, value);
		cacheString [key] = value;
		
		Callback(key, value);
	}
		
	public static bool GetBool (string key) {
		return GetBool (key, false);
	}
	public static bool GetBool (string key, bool defaultValue) {
		if (!cacheBool.ContainsKey (key)) {
			// Stored as 1 or 0 through the int store; any stored int other than 1 reads as false.
			cacheBool [key] = SecurityPlayerPrefs.GetInt (key, defaultValue?1:0) == 1;
		}
		return cacheBool [key];
	}
	public static void SetBool (string key, bool value) {
		SecurityPlayerPrefs.SetInt (key, value?1:0);
		cacheBool [key] = value;
		
		Callback(key, value);
	}
	
	public static long GetLong (string key) {
		return GetLong (key, 0);
	}
	public static long GetLong (string key, long defaultValue) {
		if (!cacheLong.ContainsKey (key)) {
			// Reads the stored text and parses it; long.Parse throws if that text is not a number.
			cacheLong [key] = long.Parse(SecurityPlayerPrefs.GetString (key, defaultValue.ToString()));
		}
		return cacheLong [key];
	}
	public static void SetLong (string key, long value) {
		SecurityPlayerPrefs.SetLong (key, value);
		cacheLong [key] = value;
		
		Callback(key, value);
	}
	
	public static double GetDouble (string key) {
		return GetDouble (key, 0);
	}
	public static double GetDouble (string key, double defaultValue) {
		if (!cacheDouble.ContainsKey (key)) {
			// The value round-trips as text: SetDouble writes ToString() and this parses it back,
			// throwing on non-numeric text.
			cacheDouble [key] = double.Parse(SecurityPlayerPrefs.GetString (key, defaultValue.ToString()));
		}
		return cacheDouble [key];
	}
	public static void SetDouble (string key, double value) {
		SecurityPlayerPrefs.SetString (key, value.ToString());
		cacheDouble [key] = value;
		
		Callback(key, value);
	}
	
	/// <summary>
	/// Held only in memory, starting at 1; it is not written to the store.
	/// </summary>
	public static int SelectedGirl = 1;
	
	/// <summary>
	/// Separate from the per-key callbacks. It is called only by the Coin setter, after SetInt has
	/// already raised the callbacks for "coin".
	/// </summary>
	static OnValueChanged onCoinChanged = null;
	public static void AddOnCoinChangedHandler (OnValueChanged callback) {
		onCoinChanged += callback;
	}
	public static void SetOnCoinChangedHandler (OnValueChanged callback) {
		onCoinChanged = callback;
	}
	
	static OnValueChanged onEnergyChanged = null;
	public static void AddOnEnergyChangedHandler (OnValueChanged callback) {
		onEnergyChanged += callback;
	}
	public static void SetOnEnergyChangedHandler (OnValueChanged callback) {
		onEnergyChanged = callback;
	}
	
	public static int Coin {
		get {
			// Without a stored value the player starts with 100.
			return GetInt(KEY_COIN, 100);
		}
		set {
			var current = Coin;
			// Only decreases count as spending: from 100, setting 70 adds 30 to UsedCoins, and
			// raising coins leaves it unchanged. UsedCoins is updated before the new balance is
			// written.
			if (value < current) {
				UsedCoins += current-value;
			}
			SetInt(KEY_COIN, value);
			
			if (onCoinChanged != null) {
				onCoinChanged(value);
			}
		}
	}
	
	
	public static int Energy {
		get {
			return GetInt(KEY_ENERGY, 10);
		}
		set {
			SetInt(KEY_ENERGY, value);
			
			if (onEnergyChanged != null) {
				onEnergyChanged(value);
			}
		}
	}
	
	public static int Date {
		get {
			int value = 0;
			// Sums the dates of girls 1 to 9 and stores the sum before returning it, so every read
			// also writes "date" and raises its callbacks. With dates 2, 0 and 3 and the rest 0,
			// the result is 5.
			for (int i=1;i<=9;i++) { value += GetGirlDate(i); }
			Date = value;
			// SetInt has just cached the sum, so this returns it and the default is not used.
			return GetInt(KEY_DATE, value);
		}
		private set {
			SetInt(KEY_DATE, value);
		}
	}
	
	public static int HighScore {
		get {
			return GetInt(KEY_HIGHSCORE, 0);
		}
		set {
			SetInt(KEY_HIGHSCORE, value);
		}
	}
	
	public static int OpenedGirls {
		get {
			int count = 0;
			// Only indices 1 to 9 are counted, matching the Date sum.
			for (int i = 1; i <= 9; i++) { if (IsGirlOpened(i)) count++; }
			return count;
		}
	}
	
	public static int Upgrade {
		get {
			return GetInt(KEY_UPGRADE, 0);
		}
		set {
			SetInt(KEY_UPGRADE, value);
		}
	}
	
	public static int UpgradeDice {
		get {
			return GetInt(KEY_UPGRADE_DICE, 0);
		}
		set {
			SetInt(KEY_UPGRADE_DICE, value);
		}
	}
	
	public static int UpgradeHeart {
		get {
			return GetInt(KEY_UPGRADE_HEART, 0);
		}
		set {
			SetInt(KEY_UPGRADE_HEART, value);
		}
	}
	
	public static bool IsGirlOpened(int index) {
		return GetInt(String.Format(KEY_GIRL_OPENED, index), 0) == 1;
	}
	
	public static void SetGirlOpened(int index) {
		// The first opening sets the date to 1, and repeated calls keep the date. The date is
		// written before the opened flag, so a callback on the opened key already sees it.
		if (!IsGirlOpened(index)) SetGirlDate(index, 1);
		SetInt(String.Format(KEY_GIRL_OPENED, index), 1);
	}
	
	public static bool IsGirlCleared(int index) {
		return GetInt(String.Format(KEY_GIRL_CLEARED, index), 0) == 1;
	}
	
	public static void SetGirlCleared(int index) {
		// Clearing also opens the girl, which starts her date at 1 if she was not open yet.
		SetGirlOpened(index);
		SetInt(String.Format(KEY_GIRL_CLEARED, index), 1);
	}
	
	public static int GetGirlDate(int index) {
		return GetInt(String.Format(KEY_GIRL_DATE, index), 0);
	}
	
	public static void SetGirlDate(int index, int value) {
		SetInt(String.Format(KEY_GIRL_DATE, index), value);
	}
	
	public static long BonusTime {
		get {
			// 0 means never set; TimeManager seeds this on its first successful sync.
			return GetLong(KEY_BONUS_TIME, 0);
		}
		set {
			SetLong(KEY_BONUS_TIME, value);
		}
	}
	
	public static long EventTime {
		get {
			return GetLong(KEY_EVENT_TIME, 0);
		}
		set {
			SetLong(KEY_EVENT_TIME, value);
		}
	}
	
	public static long LastPlayedTime {
		get {
			// TimeManager writes this on every counted second and after each sync, and reads it in
			// Awake to resume the clock.
			return GetLong(KEY_LAST_PLAYED_TIME, 0);
		}
		set {
			SetLong(KEY_LAST_PLAYED_TIME, value);
		}
	}
	
	public static long PlayTime {
		get {
			return GetLong(KEY_PLAY_TIME, 0);
		}
		set {
			SetLong(KEY_PLAY_TIME, value);
		}
	}
	
	public static bool IsBabyOpened(int index) {
		return GetBool(String.Format(KEY_BABY_OPENED, index), false);
	}
	
	public static void SetBabyOpened(int index) {
		SetBool(String.Format(KEY_BABY_OPENED, index), true);
	}
			
	public static void SetBabyOpened(int index, bool b) {
		SetBool(String.Format(KEY_BABY_OPENED, index), b);
	}
			
	public static int UsedCoins {
		get {
			return GetInt(KEY_USED_COINS, 0);
		}
		set {
			SetInt(KEY_USED_COINS, value);
		}
	}
			
	public static int GetBoughtItemCount(int index) {
		return GetInt(String.Format(KEY_BOUGHT_ITEM_COUNT, index), 0);
	}
	
	public static void BoughtItem(int index) {
		// Read, add one, write; the new count goes through SetInt and its callbacks.
		SetInt(String.Format(KEY_BOUGHT_ITEM_COUNT, index), GetBoughtItemCount(index) + 1);
	}
	
	public static bool Premium {
		get {
			return GetInt(KEY_PREMIUM, 0) == 1;
		}
		set {
			SetInt(KEY_PREMIUM, value?1:0);
		}
	}
			
	public static string Nickname {
		get {
			return GetString(KEY_NICKNAME, string.Empty);
		}
		set {
			SetString(KEY_NICKNAME, value);
		}
	}
			
	public static string GetGirlClothes(int index) {
		// Without a stored value, this returns the ten-character default string.
		return GetString(String.Format(KEY_GIRL_CLOTHES, index), "0000000000");
	}
	
	public static void SetGirlClothes(int index, string value) {
		SetString(String.Format(KEY_GIRL_CLOTHES, index), value);
	}
		
	/// <summary>
	/// key is a format string; GetKey puts the index in its {0}. A key without {0} makes every
	/// index share one stored value.
	/// </summary>
	public class _Object {
		public string key;
		
		public string GetKey(int index) {
			return String.Format(key, index);
		}
	}
	
	public class _Int : _Object {
		public int DefaultValue;
		public _Int(string key, int defaultValue = 0) {
			this.key = key;
			this.DefaultValue = defaultValue;
		}
		
		/// <summary>
		/// Goes through the static getters and setters, so caching and callbacks apply as for named
		/// keys.
		/// </summary>
		public int this[int index] {
			get {
				return UserDataManager.GetInt(GetKey(index), DefaultValue);
			}
			set {
				UserDataManager.SetInt(GetKey(index), value);
			}
		}
	}
	
	public class _Long : _Object {
		public long DefaultValue;
		public _Long(string key, long defaultValue = 0) {
			this.key = key;
			this.DefaultValue = defaultValue;
		}
		
		public long this[int index] {
			get {
				return UserDataManager.GetLong(GetKey(index), DefaultValue);
			}
			set {
				UserDataManager.SetLong(GetKey(index), value);
			}
		}
	}
	
	public class _Float : _Object {
		public float DefaultValue;
		public _Float(string key, float defaultValue = 0f) {
			this.key = key;
			this.DefaultValue = defaultValue;
		}
		
		public float this[int index] {
			get {
				return UserDataManager.GetFloat(GetKey(index), DefaultValue);
			}
			set {
				UserDataManager.SetFloat(GetKey(index), value);
			}
		}
	}
	
	public class _Bool : _Object {
		public bool DefaultValue;
		public _Bool(string key, bool defaultValue = false) {
			this.key = key;
			this.DefaultValue = defaultValue;
		}
		
		public bool this[int index] {
			get {
				return UserDataManager.GetBool(GetKey(index), DefaultValue);
			}
			set {
				UserDataManager.SetBool(GetKey(index), value);
			}
		}
	}
	
	public class _Bool2D : _Object {
		private int size = 0;
		/// <summary>
		/// Rows are created on demand and kept, so each row object is built only once.
		/// </summary>
		private List<_Bool> list = new List<_Bool>();
		public _Bool2D(string key) {
			this.key = key;
		}
		
		public _Bool this[int index] {
			get {
				// Grows the list up to the index. Each row key is the base key plus "_" and a
				// two-digit row number, and it still holds {0} for the column. With key "m_{0}",
				// this[2][5] reads "m_5_02". A negative index fails in the list lookup.
				while (size <= index) {
					list.Add (new _Bool(key + "_" + size.ToString("00"), false));
					size += 1;
				}
				return list [index];
			}
		}
	}
	
	public static void Reset() {
		// The cache is cleared so no stale values are served after deletion. Callbacks survive;
		// ClearCallbacks removes them.
		ClearCache();
		SecurityPlayerPrefs.DeleteAll();
	}
	
	public static void ClearCallbacks() {
		// The coin and energy handlers are separate fields and are not cleared here.
		callbacks.Clear();
		callbacksFloat.Clear();
		callbacksInt.Clear();
	}
	
	public static bool IsMissionCompleted(int index) {
		return GetInt(String.Format(KEY_MISSION, index), 0) == 1;
	}
	
	public static void MissionCompleted(int index) {
		SetInt(String.Format(KEY_MISSION, index), 1);
	}
	
	public static int GetRoom(int index) {
		return GetInt(String.Format(KEY_ROOM, index), 0);
	}
	
	public static void SetRoom(int index, int value) {
		SetInt(String.Format(KEY_ROOM, index), value);
	}
	
	public static int InvenCount {
		get {
			// Returns -1 when nothing is stored, which differs from any count written as 0 or
			// more.
			return GetInt(KEY_INVEN_COUNT, -1);
		}
		set {
			SetInt(KEY_INVEN_COUNT, value);
		}
	}
	
	public static int GetInven(int index) {
		return GetInt(String.Format(KEY_INVEN, index), 0);
	}
	
	public static void SetInven(int index, int item, int level) {
		// Packs item and level into one int: item 12 at level 3 is stored as 123. Levels stay
		// distinct only within 0 to 9, since item 1 at level 10 also gives 20.
		SetInt(String.Format(KEY_INVEN, index), item*10 + level);
	}
	
	public static float GetInvenDurability(int index) {
		// An unstored slot reads as full durability, 1.
		return GetFloat(String.Format(KEY_INVEN_DURABILITY, index), 1f);
	}
	
	public static void SetInvenDurability(int index, float durability) {
		SetFloat(String.Format(KEY_INVEN_DURABILITY, index), durability);
	}
	
	public static int GetSlot(int index) {
		// Returns -1 for a slot with nothing stored.
		return GetInt(String.Format(KEY_SLOT, index), -1);
	}
	
	public static void SetSlot(int index, int inven) {
		SetInt(String.Format(KEY_SLOT, index), inven);
	}
}
