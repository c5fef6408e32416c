/*
 * Base for the module setting pages. It holds the shared CIO and the offline flag, formats the
 * module address, parses hex fields from replies and places child controls.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    //-------------------------------------------
    // 模組設定頁的共用部份: 模組連線, 離線旗標, 版本, 版面
    //-------------------------------------------
    public class DCONCtrl : UserControl
    {
        public string assemName = typeof(DCONCtrl).Assembly.GetName().Name;
        public string assemVer = typeof(DCONCtrl).Assembly.GetName().Version.ToString();

        protected CIO io;
        protected bool offline;
        /// <summary>
        /// Set by Release; the alarm and counter reads check it and stop sending commands.
        /// </summary>
        protected bool released = false;

        public DCONCtrl(CIO io, bool offline)
        {
            this.io = io;
            this.offline = offline;
        }

        protected string AA
        {
            // Two uppercase hex digits, e.g. address 1 gives "01".
            get { return Utility.Hex(io.netAddress, 2); }
        }

        protected static int Hex(string text, int start, int length = 2)
        {
            // Parses length hex digits from start: Hex("!01500600", 3) gives 0x50.
            return Convert.ToInt32(text.Substring(start, length), 16);
        }

        //-------------------------------------------
        // 停止讀取
        //-------------------------------------------
        public void Release()
        {
            released = true;
        }

        protected T Add<T>(T control, string name, string text, int x, int y, int width) where T : Control
        {
            control.Name = name;
            control.Text = text;
            // Each control gets height 23 and is added to this page.
            control.SetBounds(x, y, width, 23);
            Controls.Add(control);
            return control;
        }

        protected CheckBox AddFlag(string name, string text, int x, int y)
        {
            CheckBox flag = Add(new CheckBox(), name, text, x, y, 200);
            // With AutoCheck off, clicks don't toggle the box; only code sets Checked, so it works
            // as a status light.
            flag.AutoCheck = false;
            return flag;
        }
    }
}
