/*
 * Static hub through which the library reports configuration results, exceptions and form
 * activation to whatever the host program has subscribed.
 */
using System;

namespace LANNOTRA
{
    public class EventCenter
    {
        public delegate void ConfigEventHandler(int grade, string title, string message);
        public delegate void ExceptionHandler(string exceptionSource, string msg);
        public delegate void ProtocolChangedHandler(int protocol);
        public delegate void ActivatedHandler(string id, IntPtr handle);

        //-------------------------------------------
        // grade 0: 通訊, 1: 模組拒絕, 2: 無回應, 3: 檢查碼錯誤, 4: 設定完成, 5: 需要 INIT*
        //-------------------------------------------
        public static event ConfigEventHandler doConfigEvent;
        public static event ExceptionHandler ExceptionEvent;
        public static event ProtocolChangedHandler ProtocolChangedEvent;
        public static event ActivatedHandler FormActivated;

        public static void Raise(string exceptionSource, string msg)
        {
            // Each raiser checks for subscribers first, so with none attached the call does
            // nothing.
            if (ExceptionEvent != null)
                ExceptionEvent(exceptionSource, msg);
        }

        public static void Config(int grade, string title, string message)
        {
            // SendCmd and ConfigCtrl route their results here with the grades listed above, e.g.
            // grade 2 with the command as title when nothing came back.
            if (doConfigEvent != null)
                doConfigEvent(grade, title, message);
        }

        public static void ActivatedEvent(string id, IntPtr handle)
        {
            if (FormActivated != null)
                FormActivated(id, handle);
        }
    }
}
