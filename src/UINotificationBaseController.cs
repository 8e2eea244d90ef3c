/*
 * Holds the registered badge components and a list of counters keyed by name and special ID, and
 * pushes counter values out to the badges. AddNotifier and RemoveNotifier change one counter,
 * which passes the change up its parent chain, then refresh every badge. The counter list starts
 * empty and Init does nothing here, so counters exist only if a subclass adds them. A name and ID
 * pair with no counter is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UINotificationBaseController {

    protected List<UINotification> _objectsList;
    protected List<Notifier> _notificationsList;

    public UINotificationBaseController() {
        _notificationsList = new List<Notifier>();
        _objectsList = new List<UINotification>();
    }

    public virtual void Init() {

    }

    public void AddNotificationObject(UINotification uiObject) {
        // Duplicates are skipped so each badge is refreshed once per update.
        if(_objectsList.Contains(uiObject)) return;
        _objectsList.Add(uiObject);
    }

    public void ClearNotificationObjects() {
        _objectsList.Clear();
    }

    public virtual void UpdateNotifications() {
        if(_notificationsList == null) return;
        foreach(UINotification uiNot in _objectsList) {
            // A badge matches a counter only when both name and special ID agree; a badge with no
            // matching counter is left as it is.
            Notifier n = _notificationsList.Find(e => e.name == uiNot.notificationName && uiNot.specialID == e.specialID);
            if(n != null) { 
                if(n.value > 0) {
                    uiNot.Activate(n.value);
                } else {
                    uiNot.Disable();
                }
            }
        }
    }

    public virtual void AddNotifier(UINotificationNames.Names name, int value = 1, string specialID = "") {
        Notifier n = _notificationsList.Find(e => e.name == name && e.specialID == specialID);
        if(n == null) return;
        n.addValue(value);
        UpdateNotifications();
    }

    public virtual void RemoveNotifier(UINotificationNames.Names name, string specialID = "") {
        Notifier n = _notificationsList.Find(e => e.name == name && e.specialID == specialID);
        if(n == null) return;
        n.removeValue();
        UpdateNotifications();
    }

    /// <summary>
    /// Counter node whose changes are mirrored into its parent, so a parent holds its own value
    /// plus what its children pass up.
    /// </summary>
    protected class Notifier {
        public Notifier parent;
        public string specialID;
        public UINotificationNames.Names name;
        public int value;

        public Notifier(UINotificationNames.Names name, Notifier parent = null, string specialID = "") {
            this.name = name;
            this.value = 0;
            this.specialID = specialID;
            this.parent = parent;
        }

        public void addValue(int value) {
            this.value += value;
            if(parent != null) {
                parent.addValue(value);
            }
        }

        /// <summary>
        /// A value of 0 clears this counter and subtracts its whole old value from the parent, so a
        /// child at 3 under a parent at 5 leaves the child at 0 and the parent at 2. Any other
        /// value subtracts that amount, floors this counter at 0 and passes the same amount up.
        /// </summary>
        public void removeValue(int value = 0) {
            if(value == 0) {
                if(parent != null && this.value != 0) {
                    parent.removeValue(this.value);
                }
                this.value = 0;
            } else {
                this.value -= value;
                if(this.value < 0) {
                    this.value = 0;
                }
                if(parent != null) {
                    parent.removeValue(value);
                }
            }
        }
    }
}
