/*
 * Carries an action name and a string-to-string payload dictionary, created empty by the
 * constructor so Payload starts non-null.
 */
using System;
using System.Collections.Generic;

namespace FENTARO.StudentApp
{
    public class NotificationPayload
    {
        public string Action { get; set; }
        public Dictionary<string, string> Payload { get; set; }

        public NotificationPayload()
        {
            Payload = new Dictionary<string, string>();
        }
    }
}
