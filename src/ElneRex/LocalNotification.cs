/*
 * Holds the settings of one local notification, with a fixed UTC default fire date and an empty
 * user-info table.
 */
using System;
using System.Collections;

namespace ElneRex {
    public class LocalNotification {
		public string alertAction;
		public string alertBody;
		public string alertLaunchImage;
		public int applicationIconBadgeNumber;
		public DateTime fireDate;
		public string soundName;
		public IDictionary userInfo;

		public LocalNotification() {
			fireDate = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			userInfo = new Hashtable();
		}
	}
}
