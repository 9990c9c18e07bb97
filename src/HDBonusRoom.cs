/*
 * Drives a timed bonus room cycle in which a room is coming soon, then active for a configured
 * span, then expired. StartChecking is the entry point. Checking first keeps a room already in
 * ACTIVE state through InvalidateActiveRoom; otherwise it fetches internet time, and
 * InvalidateComingSoonRoom either starts the coming-soon countdown or calls TryActivateRoom. The
 * TickingComingSoon and TickingActive coroutines count down and call StartChecking again when they
 * run out, so the cycle moves on by itself. Expiry times, remaining seconds, the entered room and
 * the notification flags persist in PlayerPrefs, while the static Progress and Instance carry the
 * current phase to the UI methods and to other views.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class HDBonusRoom : MonoBehaviour {
    public enum ConfigMode { REMOTE_RELEASE = 0, LOCAL = 1, REMOTE_DEBUG = 2 };

    /// <summary>
    /// Known room names in check order. Exists accepts only these, and AnyActiveRoom returns the
    /// first ACTIVE one in this order.
    /// </summary>
    private static readonly string[] list = new[] { "br1", "br2", "br3" };
    public static readonly string LastRoomName = list.Last();

    private const string EXPIRED_PREF = "Bonus-Room-Expired-";
    private const string EXPIRED_LEFT_PREF = "bonus-room-expired-left-";
    private const string ENTERED_PREF = "Bonus-Room-Entered";
    private const string COMING_SOON_NOTIFIED_PREF = "bonus-room-coming-soon-notified";
    private const string COMING_TODAY_NOTIFIED_PREF = "bonus-room-coming-today-notified-";

    private static readonly TimeSpan oneSecond = new TimeSpan(0, 0, 1);

    [SerializeField] private GameObject CouponsMeter;

    [SerializeField] private Button EnterButton;
    [SerializeField] private Button ExitButton;
    [SerializeField] private Button ComingSoonButton;

    [SerializeField] private GameObject Countdown;
    [SerializeField] private TextMeshProUGUI timer;

    /// <summary>
    /// Handles of the two countdown coroutines, kept so SetDisabled can stop them.
    /// </summary>
    private Coroutine tickingActiveCoroutine = null;
    private Coroutine tickingComingSoonCoroutine = null;
    /// <summary>
    /// Time left until the next room. TickingComingSoon decrements it, and the popup and list items
    /// read it through GetComingSoonSpan.
    /// </summary>
    private TimeSpan comingSoonSpan = default;
    public static HDBonusRoom Instance { get; private set; }
    public static bool IsEnabled { get; private set; }
    public string CurrentRoomName { get; private set; }

    private void Awake() {

        // Only the first instance becomes Instance; later instances still wire their own buttons.
        if (Instance == null) {
            Instance = this;
        }

        EnterButton?.onClick.AddListener(this.EnterBonusRoom);
        ExitButton?.onClick.AddListener(this.ExitBonusRoom);
        ComingSoonButton?.onClick.AddListener(this.OnComingSoonClick);
    }

    public static DateTime GetExpired(string roomName) {
        DateTime expired = DateTime.MinValue;
        string key = EXPIRED_PREF + roomName;
        // The expiry is stored as DateTime.ToBinary text. A missing key or an empty name yields
        // DateTime.MinValue, which callers treat as no expiry.
        if (!string.IsNullOrEmpty(roomName) && PlayerPrefs.HasKey(key)) {
            expired = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));
        }
        return expired;
    }

    /// <summary>
    /// Passing no expiry deletes the stored time and also resets the remaining-seconds count to -1,
    /// which InvalidateActiveRoom treats as unset.
    /// </summary>
    public static void SetExpired(string roomName, DateTime? expired = null) {
        if (!string.IsNullOrEmpty(roomName)) {
            string key = EXPIRED_PREF + roomName;
            if (expired != null) {
                PlayerPrefs.SetString(key, expired.Value.ToBinary().ToString());
            } else {
                PlayerPrefs.DeleteKey(key);
                SetExpiredLeft(roomName, -1);
            }
        }
    }

    public static int GetExpiredLeft(string roomName, int defaultValue = -1) {
        return PlayerPrefs.GetInt(EXPIRED_LEFT_PREF + roomName, defaultValue);
    }

    public static void SetExpiredLeft(string roomName, int value) {
        PlayerPrefs.SetInt(EXPIRED_LEFT_PREF + roomName, value);
    }

    private void SetDisabled() {
        CurrentRoomName = string.Empty;
        Progress = BonusRoomProgress.NONE;

        if (tickingComingSoonCoroutine != null) {
            StopCoroutine(tickingComingSoonCoroutine);
            tickingComingSoonCoroutine = null;
        }
        comingSoonSpan = TimeSpan.Zero;

        if (tickingActiveCoroutine != null) {
            StopCoroutine(tickingActiveCoroutine);
            tickingActiveCoroutine = null;
        }

        InvalidateUIActive();
    }

    private IEnumerator TickingActive(DateTime expired) {

        // prev_mm lets the text change only when the rounded minute count changes.
        int? prev_mm = null;
        int mm = 1; // Чтобы ТОЧНО залететь в Loop
        while (mm > 0 && Progress == BonusRoomProgress.IN_ACTIVE) {
            // Rounds the remaining seconds up to whole minutes. For example, 3661 s gives
            // (3661+59)/60 = 62, shown as "01h 02m".
            mm = (int)(expired - DateTime.Now).TotalSeconds;
            mm += 59; // Округляем
            mm /= 60;
            // When the expiry has just passed, for example by 30 s, mm comes out 0: the text reads
            // "00h 00m" and one more wait runs before the loop stops. A negative mm exits without
            // waiting.
            if (mm >= 0) {
                if ((prev_mm == null) || (prev_mm != mm)) {
                    timer.SetText(string.Format("{0:D2}h {1:D2}m", mm / 60, mm % 60));
                }
                yield return new WaitForSeconds(1f);
            }
            prev_mm = mm;
        }

        timer.SetText(string.Empty);

        // If SetDisabled changed Progress in the meantime, no new check is started.
        if (Progress == BonusRoomProgress.IN_ACTIVE) { // Бонус Рум истек, запускаем поиск нового
            this.StartChecking();
        }
    }

    public void EnterBonusRoom() {
        this.Enter(this.CurrentRoomName);
    }

    /// <summary>
    /// Returns true only for a listed room whose state is ACTIVE or COMPLETE. forceEnter is passed
    /// on to LoadRoom unchanged.
    /// </summary>
    public bool Enter(string roomName, bool forceEnter = true) {
        bool res = false;
        if (Exists(roomName)) {
            var state = HDRoomRoot.GetRoomState(roomName);
            if (state == RoomState.ACTIVE || state == RoomState.COMPLETE) {
                HDRoomRoot.instance.LoadRoom(roomName, forceEnter);
                res = true;
            }
        }
        return res;
    }

    private void ExitBonusRoom() {
        // LoadRoom with no room name is called only while some room is recorded as entered.
        var entered = HDBonusRoom.GetEntered();
        if (!string.IsNullOrEmpty(entered)) {
            HDRoomRoot.instance.LoadRoom();
        }
    }

    private void OnComingSoonClick() {
        HDRoomRoot.instance.PopupBonusRoomComingSoon();
    }

    public static string GetEntered() {
        return PlayerPrefs.GetString(ENTERED_PREF, string.Empty);
    }

    public void SetEntered(bool value, string roomName = null) {
        // Anything other than a listed room stores an empty string, so Exists(GetEntered()) in
        // InvalidateUIActive is false and the Enter button shows instead of Exit.
        var entered = (value && Exists(roomName)) ? roomName : string.Empty;
        PlayerPrefs.SetString(ENTERED_PREF, entered);
        InvalidateUIActive();
    }

    public void SetActiveDuration_DEBUG() {
        // Makes br1 expire 60 seconds from now with 60 seconds left, then reruns the check.
        var expired = DateTime.Now.AddSeconds(60);
        SetExpired("br1", expired);
        SetExpiredLeft("br1", 60);
        this.StartChecking();
    }

    public static void ForEachRoom(Action<string> action) {
        foreach (var roomName in list) {
            action?.Invoke(roomName);
        }
    }

    public static bool Exists(string roomName) {
        return list.Contains(roomName);
    }

    public static string GetNextRoom() {
        var value = string.Empty;
        // The result must be one of the listed names for InvalidateComingSoonRoom to use it.
        switch (GetConfigMode()) {
            case ConfigMode.LOCAL:          value = GetNextRoom_DEBUG(); break;
            case ConfigMode.REMOTE_DEBUG:   HDFirebase.GetRemoteConfig("DEBUG_next_bonus_room", out value, default(string)); break;
            default:                        HDFirebase.GetRemoteConfig("next_bonus_room", out value, default(string)); break;
        }
        return value;
    }

    public static void SetNextRoom_DEBUG(string value) {
        PlayerPrefs.SetString("next_bonus_room_DEBUG", value);
    }

    public static string GetNextRoom_DEBUG() {
        return PlayerPrefs.GetString("next_bonus_room_DEBUG", "br1");
    }

    public static int GetActiveDurationInMinutes() {
        // 2 Дня В МИНУТАХ.
        var value = 60 * 24 * 2;

        // Every branch assigns value, so the result comes from the config or the debug pref. With
        // a config value of 0, every activation in TryActivateRoom fails, because activeSpan is
        // never negative.
        switch (GetConfigMode()) {
            case ConfigMode.LOCAL:          value = GetActiveDurationInMinutes_DEBUG(); break;
            case ConfigMode.REMOTE_DEBUG:   HDFirebase.GetRemoteConfig("DEBUG_bonus_room_expired_in_minutes", out value, 0); break;
            default:                        HDFirebase.GetRemoteConfig("bonus_room_expired_in_minutes", out value, 0); break;
        }

        return value;
    }

    public static void SetActiveDurationInMinutes_DEBUG(int value) {
        PlayerPrefs.SetInt("bonus_room_expired_in_minutes_DEBUG", value);
    }

    public static int GetActiveDurationInMinutes_DEBUG() {
        return PlayerPrefs.GetInt("bonus_room_expired_in_minutes_DEBUG", 60 * 24 * 2); // 2 Дня В МИНУТАХ
    }

    public static DateTime GetNextRoomActivated() {
        var value = string.Empty;

        switch (GetConfigMode()) {
            case ConfigMode.LOCAL:          
                value = GetNextRoomActivated_DEBUG(); 
                break;
            case ConfigMode.REMOTE_DEBUG:   
                HDFirebase.GetRemoteConfig("DEBUG_next_bonus_room_activated", out value, default(string)); 
                break;
            default:
                HDFirebase.GetRemoteConfig("next_bonus_room_activated", out value, default(string));
                break;
        }

        // The string is parsed with DateTime.TryParse under the current culture. An empty or
        // unparsable value becomes DateTime.MinValue, which InvalidateComingSoonRoom treats as no
        // scheduled room.
        if (string.IsNullOrEmpty(value) || !DateTime.TryParse(value, out var result)) {
            return DateTime.MinValue;
        }

        return result;
    }

    public static void SetNextRoomActivated_DEBUG(string value) {
        PlayerPrefs.SetString("next_bonus_room_activated_DEBUG", value);
    }

    public static string GetNextRoomActivated_DEBUG() {
        return PlayerPrefs.GetString("next_bonus_room_activated_DEBUG", DateTime.UtcNow.ToString());
    }

    public static bool GetComingSoonNotified() {
        // A single flag for all rooms, so TickingComingSoon opens the popup automatically only
        // while this is unset.
        return PlayerPrefs.GetInt(COMING_SOON_NOTIFIED_PREF) != 0;
    }

    public static void SetComingSoonNotified(bool value = true) {
        PlayerPrefs.SetInt(COMING_SOON_NOTIFIED_PREF, value ? 1 : 0);
    }

    public void StartChecking() {
        this.StartCoroutine(Checking());
    }

    public static BonusRoomProgress Progress { get; private set; } = BonusRoomProgress.NONE;

    private IEnumerator Checking() {
        // Players at level 20 or below skip the whole check, and the current phase stays as it is.
        // When an active room is kept, the check ends there; otherwise InvalidateComingSoonRoom
        // runs as the RequestTime callback with the fetched time.
        if (HDRoomRoot.instance.player.LastPlayedLevelNumber > 20 && !InvalidateActiveRoom()) {
            yield return InternetTime.RequestTime(InvalidateComingSoonRoom);
        }
    }

    private void InvalidateComingSoonRoom(DateTime now) {
        bool success = false;
        var roomName = GetNextRoom();
        var activated = GetNextRoomActivated();
        var state = HDRoomRoot.GetRoomState(roomName);
        // All of these must hold: a fetched time, a listed room, a parsed activation time, and a
        // room not already ACTIVE or COMPLETE. Anything else disables the bonus UI.
        if (now != DateTime.MinValue && state != RoomState.COMPLETE && state != RoomState.ACTIVE && activated != DateTime.MinValue && Exists(roomName)) {
            var spanToNextRoom = activated - now;
            // Activation is still ahead. Players below level 481 always get the countdown; others
            // get it only once this room's coming-today flag is set.
            if (spanToNextRoom.TotalSeconds > 0) {
                bool comingTodayNotified = GetComingTodayNotified(roomName);
                if (HDRoomRoot.instance.player.LastPlayedLevelNumber < 481 || comingTodayNotified) {
                    success = true;
                    CurrentRoomName = roomName;
                    // Clears any stored expiry, so a stale one cannot be read as an active window.
                    SetExpired(roomName);
                    // One ticker at a time: a later check restarts it from the new span.
                    if (tickingComingSoonCoroutine != null) StopCoroutine(tickingComingSoonCoroutine);
                    tickingComingSoonCoroutine = this.StartCoroutine(TickingComingSoon(spanToNextRoom));
                }
            } else { // Зашли в комнату ровно в следующий день (или чуть больше)
                // spanToNextRoom is zero or negative here, so Duration() gives how long ago
                // activation happened. For example, with 2880 minutes and 1 hour elapsed, about 47
                // hours remain. The "coming today" flag, which TryActivateRoom reads, is cleared after.
                success = TryActivateRoom(roomName, spanToNextRoom.Duration());
                SetComingTodayNotified(roomName, false);
            }
        }
        if (!success) {
            SetDisabled();
        }
    }

    private bool TryActivateRoom(string roomName, TimeSpan activeSpan) {
        bool success = false;
        // In seconds; for example, 2880 minutes gives 172800.
        var activeTime = GetActiveDurationInMinutes() * 60;
        var comingTodayNotified = GetComingTodayNotified(roomName);
        if (HDRoomRoot.instance.player.LastPlayedLevelNumber < 481 || comingTodayNotified) {
            // If more time has passed since activation than the duration allows, the window is
            // over and the failure path below runs.
            if (activeSpan.TotalSeconds < activeTime) {
                success = true;
                int intValue = activeTime - (int)activeSpan.TotalSeconds;
                // The expiry is measured on the local clock here, while activeSpan came from the
                // fetched time.
                DateTime expired = DateTime.Now.AddSeconds(intValue);
                SetExpired(roomName, expired);

                // The remaining seconds are stored alongside the expiry, so InvalidateActiveRoom
                // can detect a clock moved back.
                SetExpiredLeft(roomName, intValue);

                Progress = BonusRoomProgress.IN_ACTIVE;
                CurrentRoomName = roomName;
                HDRoomRoot.SetRoomState(roomName, RoomState.ACTIVE);
                HDRoomRoot.instance.ResetCouponsAmount();
                InvalidateUIActive();
                tickingActiveCoroutine = this.StartCoroutine(TickingActive(expired));
            }
        }
        if (!success) {
            SetDisabled();

            // Чтобы НЕ стирать данные игрока (в т.ч. и профайл Неонового Пистолета, которые
            // мы ТИХО сделали принадлежит ВСЕМ комнатам)
            if (HDRoomRoot.GetRoomState(roomName) != RoomState.EXPIRED) {
                HDRoomRoot.SetRoomState(roomName, RoomState.UNKNOWN);
            }

            // Clearing the expiry also resets the remaining-seconds count to -1.
            SetExpired(roomName);
            HDRoomRoot.DeletePlayerStuff(roomName);

            // Уже будем внутри истекшей комнаты - переход на Дефолтную
            HDRoomRoot.instance.LoadRoom();
        }
        return success;
    }

    private IEnumerator TickingComingSoon(TimeSpan span) {
        // Setting COMING_SOON first lets the loop run; a later change of Progress by SetDisabled
        // stops the loop on its next pass.
        Progress = BonusRoomProgress.COMING_SOON;
        comingSoonSpan = span;
        InvalidateUIActive();
        if (!GetComingSoonNotified()) {
            SetComingSoonNotified(true);
            HDRoomRoot.instance.PopupBonusRoomComingSoon();
        }

        // Текущее значение коррутины (уже выгруженной), чтобы не захламлять PlayerPrefs нулями
        var comingTodayNotified = GetComingTodayNotified(this.CurrentRoomName);

        // Counts down one second per wait. The countdown and the button appear only once less than
        // 24 hours remain.
        while (comingSoonSpan.TotalSeconds > 0 && Progress == BonusRoomProgress.COMING_SOON) {
            double totalSeconds = comingSoonSpan.TotalSeconds;
            if (totalSeconds < (24 * 3600)) {
                if (Countdown != null && !Countdown.activeSelf) {
                    Countdown?.SetActive(true);
                }
                if (ComingSoonButton && !ComingSoonButton.gameObject.activeSelf) {
                    ComingSoonButton.gameObject.SetActive(true);
                }

                if (!comingTodayNotified) {
                    SetComingTodayNotified(CurrentRoomName, true);
                }

                // Rounds up to whole minutes. For example, 3601 s gives 3660/60 = 61, shown as
                // "01h 01m".
                var mm = (int)(totalSeconds + 59) / 60;

                timer.SetText(string.Format("{0:D2}h {1:D2}m", mm / 60, mm % 60));
            }

            yield return new WaitForSeconds(1f);
            comingSoonSpan = comingSoonSpan.Subtract(oneSecond);
        }

        comingSoonSpan = TimeSpan.Zero;
        timer.SetText(string.Empty);

        // When the span runs out with the phase unchanged, StartChecking runs again so the
        // activation time is checked anew.
        if (Progress == BonusRoomProgress.COMING_SOON) {
            this.StartChecking();
        }
    }

    public TimeSpan GetComingSoonSpan() {
        return comingSoonSpan;
    }

    public static void SetConfigMode(ConfigMode value) {
        PlayerPrefs.SetInt("bonus-room-debug-mode", (int)value);
    }

    public static ConfigMode GetConfigMode() {
        // Returns REMOTE_RELEASE, so every getter takes its default branch and reads the remote
        // config keys.
        var raw = ConfigMode.REMOTE_RELEASE;
        return raw;
    }

    public void OnHideUI() {
        CouponsMeter?.SetActive(false);
    }

    public void OnShowUI() {
        InvalidateUIActive();
    }

    private void InvalidateUIActive() {
        CouponsMeter?.SetActive(Progress == BonusRoomProgress.IN_ACTIVE);

        // The coming-soon button shows only in the last 24 hours of the countdown.
        bool comingSoonButtonActive = Progress == BonusRoomProgress.COMING_SOON && comingSoonSpan.TotalHours < 24;
        this.ComingSoonButton?.gameObject.SetActive(comingSoonButtonActive);

        bool roomEntered = Exists(GetEntered());
        bool enterButtonActive = Progress == BonusRoomProgress.IN_ACTIVE && !roomEntered;
        EnterButton?.gameObject.SetActive(enterButtonActive);

        bool exitButtonActive = Progress == BonusRoomProgress.IN_ACTIVE && roomEntered;
        ExitButton?.gameObject.SetActive(exitButtonActive);

        // The countdown stays visible whenever any of the three buttons is.
        bool countdownActive = enterButtonActive || exitButtonActive || comingSoonButtonActive;
        Countdown?.SetActive(countdownActive);
    }

    public static bool GetComingTodayNotified(string roomName) {
        // Kept per room, so each room has its own coming-today flag.
        return PlayerPrefs.GetInt(COMING_TODAY_NOTIFIED_PREF + roomName) != 0;
    }

    public static void SetComingTodayNotified(string roomName, bool value = true) {
        PlayerPrefs.SetInt(COMING_TODAY_NOTIFIED_PREF + roomName, value ? 1 : 0);
    }

    private bool AnyActiveRoom(out string activeRoomName) {
        activeRoomName = string.Empty;
        bool success = false;
        foreach (var roomName in list) {
            if (HDRoomRoot.GetRoomState(roomName) == RoomState.ACTIVE) {
                success = true;
                activeRoomName = roomName;
                break;
            }
        }
        return success;
    }

    private bool InvalidateActiveRoom() {
        bool active = false;

        if (this.AnyActiveRoom(out string roomName)) {
            bool expired = true;
            var roomExpired = GetExpired(roomName);
            if (roomExpired != DateTime.MinValue) {
                // Seconds until the stored expiry on the local clock.
                var seconds = (int)(roomExpired - DateTime.Now).TotalSeconds;
                // With no stored count, the default equals seconds, so the first check stores it
                // as is.
                var expiredLeft = GetExpiredLeft(roomName, seconds);

                // NOTE : Это всё спастись от того, что часы назад перевели (время стало меньше)
                if (expiredLeft < 0 || seconds <= expiredLeft) {
                    SetExpiredLeft(roomName, expiredLeft = seconds);
                }

                // For example, with 3600 s stored and 3500 s now, the room stays active and 3500
                // is stored. If the clock is moved back so seconds reads 5000, then 5000 > 3500
                // and the room expires.
                if (seconds >= 0 && seconds <= expiredLeft) {
                    expired = false;
                    active = true;

                    Progress = BonusRoomProgress.IN_ACTIVE;
                    CurrentRoomName = roomName;
                    InvalidateUIActive();
                    tickingActiveCoroutine = this.StartCoroutine(TickingActive(roomExpired));
                }
            }

            if (expired) {
                // An elapsed or missing expiry marks the room EXPIRED and drops its expiry and
                // player data.
                SetDisabled();
                HDRoomRoot.SetRoomState(roomName, RoomState.EXPIRED);

                SetExpired(roomName);
                HDRoomRoot.DeletePlayerStuff(roomName);

                // Уже будем внутри истекшей комнаты - переход на Дефолтную
                HDRoomRoot.instance.LoadRoom();
            }
        }

        return active;
    }
}
