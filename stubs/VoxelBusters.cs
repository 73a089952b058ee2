// Stand-in for the device notifications of VoxelBusters' Native Plugins: ScheduleLocalNotification
// prints its date and text.
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins {
    public class CrossPlatformNotification {
        public string AlertBody;
        public DateTime FireDate;
        public IDictionary UserInfo;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;

        public class iOSSpecificProperties {
            public bool HasAction;
            public string AlertAction;
            public string SoundName;
        }

        public class AndroidSpecificProperties {
            public string ContentTitle;
            public string TickerText;
            public string CustomSound;
            public string LargeIcon;
        }
    }

    public class NotificationService {
        public string ScheduleLocalNotification(CrossPlatformNotification notification) {
            Console.WriteLine("[notification] " + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + " "
                + notification.AndroidProperties.ContentTitle + ": " + notification.AlertBody);
            return notification.FireDate.Ticks.ToString();
        }
    }

    public static class NPBinding {
        public static readonly NotificationService NotificationService = new NotificationService();
    }
}
