/*
 * Shows a UI_CntFreq form modally for the given io and offline flag, then disposes of it; any
 * exception is reported through EventCenter with the module ID in the event text.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class CounterFreq : IPlugin
    {
        public void Execute(CIO io, Boolean   ifOffline)
        {
            try
            {
                UI_CntFreq frm = new UI_CntFreq(io, ifOffline);
                
                if (DialogResult.OK == frm.ShowDialog())
                {
                    frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                }
                // A form shown with ShowDialog is not disposed when it closes, so it is released
                // here.
                frm.Dispose();
            }
            catch (Exception exc)
            {
                EventCenter.Raise(io.module.ID + "Load Form Failed", exc.Message);
            }

        }

    }

}
