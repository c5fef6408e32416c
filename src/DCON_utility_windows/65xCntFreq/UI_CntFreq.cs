/*
 * Hosts configuration and live monitoring for one counter/frequency module reached through a CIO
 * object, which is kept in a static field so every instance of this form shares the last one
 * passed in. The constructor subscribes to EventCenter events. It then calls ConfigID, which fills
 * the combo boxes, places ConfigCtrl, i7080Ctrl, i7080Alarm and, on newer firmware, WDTCtrl on the
 * tab pages, and drops tabs that do not apply. Load pushes the module's settings into the
 * controls, and Activated then starts RunMonitor. RunMonitor is a polling loop on the UI thread
 * that pumps messages until Exit, Closing or a grade 2 config event clears runFlag. Closing
 * releases the child controls and removes the event subscriptions.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class UI_CntFreq : System.Windows.Forms.Form
    {
        //-----------------------------------------
        // Assembly Information
        //-----------------------------------------
        public string assemName = string.Empty;
        /// <summary>
        /// Filled in the constructor from the executing assembly's name and version, and listed on
        /// the About tab by LoadVer.
        /// </summary>
        public string assemVer = string.Empty;

        //-----------------------------------------
        // Property
        //-----------------------------------------
        public int Firmware
        {
            get
            {
				// The converted value is compared against hex thresholds in ConfigID and printed
				// as four hex digits in the title and the log file name.
				return Utility.ToFirmware(gIO.module.Firmware);
            }
        }
        /// <summary>
        /// These read-through properties query gIO on every call, so they follow whichever CIO gIO
        /// currently holds.
        /// </summary>
        public string ID
        {
            get
            {
                return (gIO.module.ID);
            }
        }
		public short DOCh
		{
			get
			{
				return (gIO.module.doCh);
			}
		}
		public short CFCh
		{
			get
			{
				return (gIO.module.cfCh);
			}
		}
        public short CommunicationInterface
        {
            get
            {
                return (gIO.useInterface);
            }
        }
        public short Comport
        {
            get
            {
                return (gIO.usePort);
            }
        }
        public short SupportProtocol
        {
            get
            {
                return (gIO.supportedProtocol);
            }
        }
        public short SlotLocate
        {
            get
            {
                return (gIO.slotLocate);
            }
        }

        //-------------------------------------------
        //App flag
        //-------------------------------------------
        bool frmActivated = false;
        /// <summary>
        /// frmActivated makes Activated start monitoring only once and lets OnConfigEvent act;
        /// activated gates exception boxes and gate-time writes; runFlag keeps RunMonitor looping.
        /// </summary>
        bool activated = false;
        bool runFlag = false;
        bool OfflineFlag = false;
        bool supportParity = false;
        bool supportDelay = false;
        /// <summary>
        /// Nothing in this form assigns these two flags after their initializers; they are passed
        /// as they stand to the ConfigCtrl constructor.
        /// </summary>
        bool supportModbusEngineer = false;
        List<string> originalConfigCmd = new List<string>();
        bool supportModuleTypeCode = true;

        /// <summary>
        /// Filled by reference through ioConfig.GetConfig during Load.
        /// </summary>
        byte useTT = 0x00, useFF = 0x00;
        /// <summary>
        /// Set only together with creating wdt, so RunMonitor can call wdt whenever this is true.
        /// </summary>
        bool hasWDT = false;
        //-------------------------------------------
        //UI
        //-------------------------------------------
        private WDTCtrl wdt;
        private ConfigCtrl ioConfig;
        private i7080Ctrl i7080;
        private i7080Alarm alarmConfig;
        /// <summary>
        /// Created only for remote or slotted modules that are not ru87K, so it stays null
        /// otherwise and every use checks it first.
        /// </summary>
        private iniComment iniCtrl;

        //-------------------------------------------
        //Component
        //-------------------------------------------
        private System.Windows.Forms.TabControl tabCF;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.Label lbCntMode;
        private System.Windows.Forms.ComboBox cboTypeCode;
        private System.Windows.Forms.TabPage tbCF;
        private System.Windows.Forms.TabPage tabDO;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboGateTime;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label lbFreqDisable;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tbHelp;
        private System.Windows.Forms.PictureBox picFreq;
        private System.Windows.Forms.TabPage tbWDT;
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        //--------------------------------------------------------------------
        // IO Moudle
        //--------------------------------------------------------------------
        static CIO gIO;

        //--------------------------------------------------------------------
        // Initial Application
        //--------------------------------------------------------------------
        public UI_CntFreq(CIO io, bool ifOffline)
        {
            //lets get version from AssemblyInfo.cs
            System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName aName = assem.GetName();
            assemName = aName.Name; //get name
            // Version.ToString gives the dotted assembly version shown on the About tab.
            assemVer = aName.Version.ToString(); //get version

            //------------------------------------------------------------------------------------------
            // 基本參數初始化
            //------------------------------------------------------------------------------------------
            gIO = io;
            // Both flags start false so handlers fired during construction and Load, such as combo
            // changes and config events, do nothing until Activated runs.
            activated = false;
            frmActivated = false;
            //------------------------------------------------------------------------------------------
            // 初始化UI 
            //------------------------------------------------------------------------------------------
            InitializeComponent();
            //------------------------------------------------------------------------------------------
            // 指定事件
            //------------------------------------------------------------------------------------------
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);//OnConfigEvent
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            //------------------------------------------------------------------------------------------
            // 初始化物件
            //------------------------------------------------------------------------------------------
            try
            {
                // Must be set before ConfigID, which passes it into every child control's
                // constructor.
                OfflineFlag = ifOffline;

                //------------------------------------------------------------------------------------------
                // 配置模組可設定功能
                //------------------------------------------------------------------------------------------
                ConfigID();

                //------------------------------------------------------------------------------------------
                //  若為內建模組，固定使用上半部框架實作共用部份，其功能移除
                //  在RU-87K將上半部共用的部份都移除
                //------------------------------------------------------------------------------------------
                if ((gIO.isRemote || gIO.slotLocate >= 0) && !gIO.module.ru87K)
                {
                    // Remote modules get btnSetting moved off the Configuration tab onto the form
                    // beside Exit. With Exit at x 7 and width 126, btnSetting lands at x 143, and
                    // the iniComment control at x 143+250+10 = 403, with height 28+10 = 38.
                    if (gIO.isRemote)
                    {
                        //------------------------------------------------------------------------------------------
                        //   重定位
                        //------------------------------------------------------------------------------------------
                        this.tbConfiguration.Controls.Remove(btnSetting);
                        this.Controls.Add(btnSetting);

                        btnSetting.Location = new System.Drawing.Point(btnExit.Left + btnExit.Width + 10, btnExit.Top);
                        btnSetting.Text = "Write Configurations to I/O Module";

                        iniCtrl = new iniComment(gIO);
                        this.Controls.Add(iniCtrl);
                        iniCtrl.Location = new System.Drawing.Point(btnSetting.Left + btnSetting.Width + 10, btnSetting.Top);
                        iniCtrl.Height = btnSetting.Height + 10;
                    }
                    else
                    {
                        // Slotted (non-remote) modules keep btnSetting on the tab, put iniComment
                        // 20 pixels below it, and widen the button to match.
                        iniCtrl = new iniComment(gIO);
                        this.tbConfiguration.Controls.Add(iniCtrl);
                        iniCtrl.Location = new System.Drawing.Point(btnSetting.Left, btnSetting.Top + btnSetting.Height + 20);
                        iniCtrl.Height = btnSetting.Height + 10;
                        btnSetting.Width = iniCtrl.Width;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through EventCenter instead of thrown, so the form is
                // still constructed with whatever controls were created before the failure.
                EventCenter.Raise(ex.Message, "Init UI failed ");
            }
        }
        //--------------------------------------------------------------------
        // 取得內建協定
        //--------------------------------------------------------------------
        private void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote)
            {
            }
        }

        //--------------------------------------------------------------------
        // 配置模組可設定功能
        //--------------------------------------------------------------------
        private void ConfigID()
        {
            try
            {
                string ID = gIO.module.ID;
                //--------------------------------------------------------------------
                // Add GateTime option
                //--------------------------------------------------------------------
                cboGateTime.Items.Add("0.1 Second");
                cboGateTime.Items.Add("1.0 Second");
                //--------------------------------------------------------------------
                // Add Type code
                //--------------------------------------------------------------------
                cboTypeCode.Items.Add("[" + Utility.Hex(0x50, 2) + "] " + Var.gsRangeCode[0x50]);
                cboTypeCode.Items.Add("[" + Utility.Hex(0x51, 2) + "] " + Var.gsRangeCode[0x51]);
                // The third type code is offered only when the module ID contains the letter B.
                if (ID.IndexOf("B") >= 0)
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x52, 2) + "] " + Var.gsRangeCode[0x52]);

                // For example, firmware 0xA203 enables parity but not delay, while 0xA204 or above
                // enables both.
                if (Firmware >= 0xA204)
                    supportDelay = true;
                if (Firmware >= 0xA203)
                    supportParity = true;

                //--------------------------------------------------------------------
                //  Config UI 
                //--------------------------------------------------------------------                
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                // Pages 0, 1 and 2 are Configuration, Counter/Frequency and DO/Alarm/LED, in the
                // order InitializeComponent adds them. The controls are added before any tab is
                // removed below, and both removed tabs come after these three, so the indices
                // still hold.
                this.tabCF.TabPages[0].Controls.Add(ioConfig);

                i7080 = new i7080Ctrl(gIO, OfflineFlag);
                this.tabCF.TabPages[1].Controls.Add(i7080);
                i7080.Location = new System.Drawing.Point(10, 0);

                alarmConfig = new i7080Alarm(gIO, OfflineFlag);
                this.tabCF.TabPages[2].Controls.Add(alarmConfig);

                // This check and the one further down, at firmware 0xB206 or below, cover every
                // value between them, so the WDT tab stays exactly when wdt exists.
                if (Firmware > 0xB206)
                {
                    hasWDT = true;
                    wdt = new WDTCtrl(gIO, OfflineFlag);
                    this.tbWDT.Controls.Add(wdt);
                }

                //--------------------------------------------------------------------
                //  do not visible event msg
                //--------------------------------------------------------------------                            
                if (gIO.ifDebug == 0)
                {
                    // The Event Log tab is located by its Name and removed when debugging is off,
                    // which also hides lstEvent from the user.
                    int index = 0;
                    foreach (TabPage tb in tabCF.TabPages)
                    {
                        if (tb.Name == "tbEvent")
                            break;
                        index++;
                    }
                    tabCF.TabPages.RemoveAt(index);
                }

                if (Firmware <= 0xB206)
                {
                    int index = 0;
                    foreach (TabPage tb in tabCF.TabPages)
                    {
                        if (tb.Name == "tbWDT")
                            break;
                        index++;
                    }
                    tabCF.TabPages.RemoveAt(index);
                }

                // When the module configures itself and is online, the type code, gate time and
                // write controls are locked.
                if (gIO.module.autoConfig && !gIO.isOffline)
                {
                    cboTypeCode.Enabled = false;
                    cboGateTime.Enabled = false;
                    btnSetting.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Errors here are only reported, so later code may find ioConfig, i7080 or
                // alarmConfig still null.
                EventCenter.Raise(ex.Message, "ConfigID failed ");
            }
        }
        //--------------------------------------------------------------------
        // 設定I/O模組工作模式
        //--------------------------------------------------------------------
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            try
            {
                byte TT = 0;
                short Ret = 0;
                string typeCode = "";

                // Remote modules write through iniComment. Other modules parse the selected entry:
                // "[51] …" gives Substring(1,2) = "51", which becomes byte 0x51.
                if (gIO.isRemote && iniCtrl != null)
                {
                    iniCtrl.ToRemote();
                }
                else
                {
                    typeCode = (string)cboTypeCode.Items[cboTypeCode.SelectedIndex];
                    TT = Convert.ToByte(typeCode.Substring(1, 2), 16);

                    //更新各模組的錯誤訊息至IO內的變數中
                    Ret = ioConfig.UpdateModuleConfig(TT);
                    // A nonzero result from UpdateModuleConfig stops the polling loop and closes
                    // the form. Zero reloads the controls from the module's values.
                    if (Ret != 0)
                    {
                        runFlag = false;
                        this.Close();
                    }
                    else
                    {
                        LoadConfig(gIO);
                    }
                }
            }
            catch (Exception ex)
            {
                // A combo with no selection (index -1) throws on the Items lookup and ends up
                // here.
                EventCenter.Raise(ex.Message, "Show type code error");
            }
        }

        //---------------------------------------
        // 依據模組回傳的設定值進行配置
        //---------------------------------------
        private void LoadConfig(CIO io)
        {
            bool ifTypeCheck = false;

            gIO = io;

            // Bit 0x04 of FF selects the gate time: FF 0x86 gives (0x04)>>2 = 1, the "1.0 Second"
            // entry, and FF 0x82 gives 0. Once the form is activated, a changed index here fires
            // cboGateTime_SelectedIndexChanged and writes the bit back.
            cboGateTime.SelectedIndex = (gIO.FF & 0x04) >> 2;

            // Every entry is checked, with no early exit; a match also fires
            // cboTypeCode_SelectedIndexChanged, which rewrites the stored command for remote
            // modules.
            for (int i = 0; i < cboTypeCode.Items.Count; i++)
            {
                String typeCode = (string)cboTypeCode.Items[i];

                if (Convert.ToByte(typeCode.Substring(1, 2), 16) == gIO.TT)
                {
                    cboTypeCode.SelectedIndex = i;
                    ifTypeCheck = true;
                }
            }

            // The child controls get the same type code so their own displays can follow the
            // selected mode.
            i7080.UpdateTT((byte)gIO.TT);
            alarmConfig.UpdateTT((byte)gIO.TT);

            // Type 0x51 shows the label and picture that the Help tab titles "Frequency Mode
            // Disabled Items"; any other code hides them.
            if (gIO.TT == 0x51)           // 頻率模式停用 2006/05/11 Edit
            {
                if (gIO.slotLocate >= 0)
                {
                }

                lbFreqDisable.Visible = true;
                picFreq.Visible = true;
            }
            else
            {
                lbFreqDisable.Visible = false;
                picFreq.Visible = false;
            }

            // If no list entry matches the module's TT, the combo keeps its previous selection and
            // the user is told.
            if (!ifTypeCheck)
                System.Windows.Forms.MessageBox.Show(gIO.module.ID + "has not type " + String.Format("{0:X2}h", gIO.TT), "Error");
        }

        //-------------------------------------------
        //  Event Message
        //-------------------------------------------
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            // Boxes appear only while activated is true, so exceptions raised during construction,
            // Load or after Exit are dropped here. The first argument is the box text and the
            // second its caption.
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }
        //------------------------------------------------------------------------------
        //  Event Message
        //------------------------------------------------------------------------------
        private void OnConfigEvent(int grade, string title, string message)
        {
            // Grades 0 and 4 update the status bar, and only grade 0 is logged, only with Log All
            // Commands checked. Grade 1 shows a box and logs. Grade 2 optionally logs, shows the
            // communication info, stops the loop and closes the form. Grade 3 logs and shows the
            // error text. Grade 5 shows the init info and logs. Other grades change nothing.
            if (frmActivated)
            {
                switch (grade)
                {
                    case 0:
                    case 4:
                        if (ckLogOption.Checked)
                        {
                            if (grade == 0)
                                lstEvent.Items.Add(title + "==>" + message);
                        }
                        statusBar.Text = title + "==>" + message;
                        break;
                    case 1:
                        MessageBox.Show(message, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                    case 2:
                        if (ckLogOption.Checked)
                            lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;
                    case 3:
                        lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigError, message);
                        break;
                    case 5:
                        MessageBox.Show(Var.possibleInitConfigInfo, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                }

                // Lets queued paint and input messages run, since RunMonitor keeps the UI thread
                // busy.
                Application.DoEvents();
            }
        }

        //---------------------------------------
        //  
        //---------------------------------------
        private void LoadVer()
        {
            // Needs ioConfig, i7080 and alarmConfig from ConfigID; if they are null, the exception
            // is caught in Load.
            lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);

            //--------------------------------------------------------
            // UI
            //--------------------------------------------------------
            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);
            lstAbout.Items.Add(i7080.assemName + ".dll Version :" + i7080.assemVer);
            lstAbout.Items.Add(alarmConfig.assemName + ".dll Version :" + alarmConfig.assemVer);
            if (gIO.isRemote && iniCtrl != null)
                lstAbout.Items.Add(iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer);
        }
        //-------------------------------------
        //
        //-------------------------------------
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            // Clearing runFlag ends RunMonitor at its next check; Close then raises Closing.
            runFlag = false;
            activated = false;
            this.Close();
        }
        //-------------------------------------
        //  
        //-------------------------------------
        private void UI_CntFreq_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The language text is saved and then loaded over the form's controls before the
                // module settings are read in.
                activated = false;
                LoadVer();

                //----------------------------------------------
                // 預設配置結果
                //----------------------------------------------                                                   
                ioConfig.SaveUILanguage(this.Controls);
                ioConfig.LoadUILanguage(this.Controls);
                ioConfig.GetConfig(ref useTT, ref useFF);
                // LoadConfig fills the combos here while activated is false, so the resulting
                // SelectedIndexChanged events write nothing to the module.
                LoadConfig(gIO);

                i7080.LoadCntConfig();
                cboGateTime.SelectedIndex = (gIO.FF & 0x04) >> 2;
                // The index is taken as TT minus 0x50: TT 0x51 gives 1. A TT that falls outside
                // the list throws, and the catch below handles it.
                cboTypeCode.SelectedIndex = gIO.TT - 0x50;
                i7080.UpdateTT((byte)gIO.TT);
                alarmConfig.UpdateTT((byte)gIO.TT);

                if (gIO.TT == 0x51)           // 頻率模式停用 2006/05/11 Edit
                {
                    lbFreqDisable.Visible = true;
                    picFreq.Visible = true;
                }
                else
                {
                    lbFreqDisable.Visible = false;
                    picFreq.Visible = false;
                }
                // Pauses the UI thread briefly before the title is set and Activated can start
                // polling.
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at FormLoad");
            }

            // Remote modules show the firmware with an offline tag, other offline modules show
            // only the offline tag, and online ones show the firmware. For example, firmware
            // 0xA204 appears as "A204".
            if (gIO.isRemote)
                this.Text = ID + " Firmware[" + String.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            else if (gIO.isOffline && !gIO.isRemote)
                this.Text = ID + " [Offline Configuration]";
            else
                this.Text = ID + " Firmware[" + String.Format("{0:X4}", Firmware) + "]";

            tabCF.SelectedIndex = 0;

            EventCenter.ActivatedEvent(ID, this.Handle);
        }
        //-------------------------------------
        //  
        //------------------------------------- 
        private void UI_CntFreq_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops RunMonitor's loop; since that loop runs inside the Activated handler, it exits
            // once control returns from the message pump.
            runFlag = false;
            activated = false;

            //----------------------------------------------
            //  
            //----------------------------------------------                                           
            i7080.Release();
            alarmConfig.Release();

            // Cleared after the children are released so later config events are ignored.
            frmActivated = false;

            //----------------------------------------------
            // LOG
            //----------------------------------------------                                         
            if (Utility.LogProtocol)
            {
                // The log file is named from the ID and the firmware in hex, for example
                // ID_A204.csv.
                gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv", ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }

            // A new delegate with the same target and method compares equal, so -= removes the
            // handler added in the constructor.
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
        }
        //-------------------------------------
        //  
        //-------------------------------------                 
        private void UI_CntFreq_Activated(object sender, System.EventArgs e)
        {
            //------------------------------------------------------------------
            // Windows 98 會將 activated 宣告兩次 屬於MS 的BUG
            //------------------------------------------------------------------                
            if (!frmActivated)
            {
                // frmActivated is reset only in Closing, so monitoring starts once per form even
                // when Activated fires again, including nested firings through DoEvents inside
                // RunMonitor.
                frmActivated = true;
                runFlag = true;
                activated = true;
                //------------------------------------------------------------------
                //  程式開始執行
                //------------------------------------------------------------------
                try
                {
                    // Does not return until runFlag is cleared, so this handler stays on the call
                    // stack for as long as the form polls.
                    RunMonitor();
                }
                catch (Exception)
                {
                    // Any exception from polling ends monitoring for good while the form stays
                    // open, because frmActivated stays true.
                    runFlag = false;
                }
            }
        }
        //-------------------------------------
        //  
        //-------------------------------------
        private void RunMonitor()
        {
            // Each pass updates the WDT when present, reads the counter/frequency values, reads
            // alarm status, and then pumps messages. The short sleeps space out the module reads,
            // and DoEvents is where button clicks and closing get the chance to clear runFlag.
            while (runFlag)
            {
                //---------------------------------------
                // 更新WDT資料
                //---------------------------------------
                if (hasWDT)
                    wdt.UpdateWDT();
                //---------------------------------------
                // 讀取目前的I.D.及Counter/Frequency值
                //---------------------------------------
                i7080.ReadCnt();
                Thread.Sleep(2);

                //---------------------------------------
                // 讀取目前外部DI及Alram狀態
                //---------------------------------------
                alarmConfig.GetAlarmStatus();
                Thread.Sleep(3);

                System.Windows.Forms.Application.DoEvents();
            }
        }
        //-------------------------------------
        // 選取GateTime選項進行設定
        //-------------------------------------
        private void cboGateTime_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only user changes after activation are written; changes made by code during Load are
            // skipped by this check.
            if (frmActivated && activated)
            {
                byte gateSelect = (byte)cboGateTime.SelectedIndex;
                // The selected index, 0 or 1, is passed straight through as the bit value.
                ioConfig.SetFFBit(0x02, gateSelect);
            }
        }
        //-------------------------------------
        //  
        //-------------------------------------
        private void btnSaveEvent_Click(object sender, EventArgs e)
        {
            try
            {
                // Each line is written through Document.TLog under the module ID; the list is kept
                // afterwards.
                for (int i = 0; i < lstEvent.Items.Count; i++)
                {
                    Document.TLog(gIO.module.ID, lstEvent.Items[i].ToString());
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }
        //-------------------------------------
        //  
        //-------------------------------------
        private void btnClear_Click(object sender, EventArgs e)
        {
            lstEvent.Items.Clear();
        }

        //-----------------------------------------
        // 
        //-----------------------------------------
        private void cboTypeCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = -1;
            String strCmd = String.Empty;
            String orgCmd = String.Empty;
            byte typeCode;

            // Only remote modules are rewritten here, by editing the stored MODULE_CONFIG command
            // in place.
            if (gIO.isRemote)
            {
                typeCode = 0;
                string type = (string)cboTypeCode.Items[cboTypeCode.SelectedIndex];
                typeCode = Convert.ToByte(type.Substring(1, 2), 16);
                // GetCmd sets index to the stored command's position; -1 means none was found and
                // nothing is written.
                strCmd = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    string data = strCmd.Substring(2, 8);
                    // Characters 2–9 of the command form the data, and only its second byte pair
                    // is replaced: data "01500600" with type 0x51 becomes "01" + "51" + "0600" =
                    // "01510600".
                    data = data.Substring(0, 2) + typeCode.ToString("X2") + data.Substring(4, 4);
                    orgCmd = OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", data);
                }
            }
        }

        private void UI_CntFreq_Deactivate(object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on an explicit Dispose, then lets
            // Form release the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 設計工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI_CntFreq));
            this.tabCF = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.btnSetting = new System.Windows.Forms.Button();
            this.lbFreqDisable = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboGateTime = new System.Windows.Forms.ComboBox();
            this.lbCntMode = new System.Windows.Forms.Label();
            this.cboTypeCode = new System.Windows.Forms.ComboBox();
            this.tbCF = new System.Windows.Forms.TabPage();
            this.tabDO = new System.Windows.Forms.TabPage();
            this.tbWDT = new System.Windows.Forms.TabPage();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.tbHelp = new System.Windows.Forms.TabPage();
            this.picFreq = new System.Windows.Forms.PictureBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tabCF.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.tbHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCF
            // 
            this.tabCF.Controls.Add(this.tbConfiguration);
            this.tabCF.Controls.Add(this.tbCF);
            this.tabCF.Controls.Add(this.tabDO);
            this.tabCF.Controls.Add(this.tbWDT);
            this.tabCF.Controls.Add(this.tbEvent);
            this.tabCF.Controls.Add(this.tbAbout);
            this.tabCF.Controls.Add(this.tbHelp);
            this.tabCF.Location = new System.Drawing.Point(3, 3);
            this.tabCF.Name = "tabCF";
            this.tabCF.SelectedIndex = 0;
            this.tabCF.Size = new System.Drawing.Size(681, 328);
            this.tabCF.TabIndex = 126;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Controls.Add(this.lbFreqDisable);
            this.tbConfiguration.Controls.Add(this.label1);
            this.tbConfiguration.Controls.Add(this.cboGateTime);
            this.tbConfiguration.Controls.Add(this.lbCntMode);
            this.tbConfiguration.Controls.Add(this.cboTypeCode);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(673, 299);
            this.tbConfiguration.Text = "Configuration";
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(369, 187);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(250, 28);
            this.btnSetting.TabIndex = 118;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // lbFreqDisable
            // 
            this.lbFreqDisable.Location = new System.Drawing.Point(252, 11);
            this.lbFreqDisable.Name = "lbFreqDisable";
            this.lbFreqDisable.Size = new System.Drawing.Size(411, 16);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 173);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 16);
            this.label1.Text = "Freq. GateTime";
            // 
            // cboGateTime
            // 
            this.cboGateTime.Location = new System.Drawing.Point(127, 164);
            this.cboGateTime.Name = "cboGateTime";
            this.cboGateTime.Size = new System.Drawing.Size(124, 23);
            this.cboGateTime.TabIndex = 116;
            this.cboGateTime.SelectedIndexChanged += new System.EventHandler(this.cboGateTime_SelectedIndexChanged);
            // 
            // lbCntMode
            // 
            this.lbCntMode.Location = new System.Drawing.Point(10, 148);
            this.lbCntMode.Name = "lbCntMode";
            this.lbCntMode.Size = new System.Drawing.Size(90, 16);
            this.lbCntMode.Text = "Mode Select";
            // 
            // cboTypeCode
            // 
            this.cboTypeCode.Location = new System.Drawing.Point(127, 139);
            this.cboTypeCode.Name = "cboTypeCode";
            this.cboTypeCode.Size = new System.Drawing.Size(124, 23);
            this.cboTypeCode.TabIndex = 78;
            this.cboTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboTypeCode_SelectedIndexChanged);
            // 
            // tbCF
            // 
            this.tbCF.Location = new System.Drawing.Point(4, 25);
            this.tbCF.Name = "tbCF";
            this.tbCF.Size = new System.Drawing.Size(673, 299);
            this.tbCF.Text = "Counter/Frequency";
            // 
            // tabDO
            // 
            this.tabDO.Location = new System.Drawing.Point(4, 25);
            this.tabDO.Name = "tabDO";
            this.tabDO.Size = new System.Drawing.Size(673, 299);
            this.tabDO.Text = "DO/Alarm/LED";
            // 
            // tbWDT
            // 
            this.tbWDT.Location = new System.Drawing.Point(4, 25);
            this.tbWDT.Name = "tbWDT";
            this.tbWDT.Size = new System.Drawing.Size(673, 299);
            this.tbWDT.Text = "WDT";
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(673, 299);
            this.tbEvent.Text = "Event Log";
            // 
            // ckLogOption
            // 
            this.ckLogOption.Location = new System.Drawing.Point(350, 237);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 122;
            this.ckLogOption.Text = "Log All Commands";
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Location = new System.Drawing.Point(3, 234);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 121;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(657, 226);
            this.lstEvent.TabIndex = 120;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(221, 234);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 119;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(673, 299);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(11, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(649, 274);
            this.lstAbout.TabIndex = 0;
            // 
            // tbHelp
            // 
            this.tbHelp.Controls.Add(this.picFreq);
            this.tbHelp.Location = new System.Drawing.Point(4, 25);
            this.tbHelp.Name = "tbHelp";
            this.tbHelp.Size = new System.Drawing.Size(673, 299);
            this.tbHelp.Text = "Frequency Mode Disabled Items ";
            // 
            // picFreq
            // 
            this.picFreq.Image = ((System.Drawing.Image)(resources.GetObject("picFreq.Image")));
            this.picFreq.Location = new System.Drawing.Point(3, 3);
            this.picFreq.Name = "picFreq";
            this.picFreq.Size = new System.Drawing.Size(667, 293);
            this.picFreq.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(7, 337);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(126, 24);
            this.btnExit.TabIndex = 127;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 369);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(687, 24);
            // 
            // UI_CntFreq
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(687, 393);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.tabCF);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UI_CntFreq";
            this.Text = "UI_CntFreq";
            this.Deactivate += new System.EventHandler(this.UI_CntFreq_Deactivate);
            this.Load += new System.EventHandler(this.UI_CntFreq_Load);
            this.Activated += new System.EventHandler(this.UI_CntFreq_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UI_CntFreq_Closing);
            this.tabCF.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.tbHelp.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
