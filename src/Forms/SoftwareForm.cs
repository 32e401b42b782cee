/*
 * A Windows Forms editor for one Software record, which describes how call records are read,
 * either from a database (connection string, query and column names) or from a text file (filename
 * pattern and start/end numbers per value). The software type combo box decides which of two tab
 * pages is visible; the constructor, the combo's SelectedIndexChanged handler and LoadData each
 * remove one page and add the other back if it is absent. Open reads a record through
 * SoftwareManager.LoadSoftware and pushes it into the controls with LoadData. Save pulls the
 * controls into the record with StoreData and writes it with SoftwareManager.StoreSoftware. The
 * single software field is the state shared by these paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.Serialization;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Forms
{
    /// <summary>
    /// Holds at most one Software object at a time, which both the open and the save paths read and
    /// replace.
    /// </summary>
    public class SoftwareForm : Form
    {
        /// <summary>
        /// Null until a file is opened or the first save; StoreData creates it then. After an open,
        /// a later save overwrites the fields of the loaded object rather than a fresh one.
        /// </summary>
        private Software software;
        #region 控件
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox softwareTypeComboBox;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage dbTypeTabPage;
        private System.Windows.Forms.TabPage fileTypeTabPage;
        private System.Windows.Forms.TextBox dbQuerySqlTextBox;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox dbConnectionStringTextBox;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox callStartDateFieldTextBox;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox calledAreaFieldTextBox;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox calledNumberFieldTextBox;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox callNumberFieldTextBox;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox callStartTimeEndTextBox;
        private System.Windows.Forms.TextBox callStartTimeStartTextBox;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.TextBox calledNumberEndTextBox;
        private System.Windows.Forms.TextBox calledNumberStartTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox callNumberEndTextBox;
        private System.Windows.Forms.TextBox callNumberStartTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox callStartTimeFieldTextBox;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox callTimeSpanFieldTextBox;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox moneyFieldTextBox;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox calledAreaEndTextBox;
        private System.Windows.Forms.TextBox calledAreaStartTextBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox callTimeSpanEndTextBox;
        private System.Windows.Forms.TextBox callTimeSpanStartTextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox moneyEndTextBox;
        private System.Windows.Forms.TextBox moneyStartTextBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.TextBox filenameExtTextBox;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox filenameFormatTextBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox callStartDateFormatTextBox;
        private System.Windows.Forms.TextBox callStartTimeFormatTextBox;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox callTimeSpanTypeComboBox;
        #endregion
        #region Constructors

        /// <summary>
        /// Starts in database mode. Setting Text on the DropDownList combo selects the matching
        /// item, so the database page is the one left in the tab control.
        /// </summary>
        public SoftwareForm()
        {
            InitializeComponent();
            softwareTypeComboBox.Text = "读数据库";
            tabControl.TabPages.Remove(fileTypeTabPage);
        }

        #endregion

        #region private methods
        /// <summary>
        /// Copies the current software object into the controls, so software must be non-null. A
        /// CallTimeSpanType or Type matching none of the checked values leaves that combo, and for
        /// Type the tabs and fields, as they were.
        /// </summary>
        private void LoadData()
        {
            nameTextBox.Text = software.Name;
            callStartDateFormatTextBox.Text = software.CallStartDateFormat;
            callStartTimeFormatTextBox.Text = software.CallStartTimeFormat;
            // The strings here must equal the combo items exactly, or setting Text selects
            // nothing.
            if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.HHMMSS)
            {
                callTimeSpanTypeComboBox.Text = "HH:mm:ss字符串";
            }
            else if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.INT)
            {
                callTimeSpanTypeComboBox.Text = "int字符串";
            }
            // Only the fields of the active type are filled. Values of the other type stay in
            // their text boxes from earlier input.
            if (software.Type == (int)Constants.COLLECTION_SOFTWARE_TYPE.DB)
            {
                this.softwareTypeComboBox.Text = "读数据库";
                this.tabControl.TabPages.Remove(this.fileTypeTabPage);
                // The IndexOf check keeps the page from being added a second time when it is
                // already shown.
                if (tabControl.TabPages.IndexOf(dbTypeTabPage) == -1)
                {
                    this.tabControl.TabPages.Add(this.dbTypeTabPage);
                }
                dbConnectionStringTextBox.Text = software.DbConnectionString;
                dbQuerySqlTextBox.Text = software.DbQuerySql;
                callNumberFieldTextBox.Text = software.CallNumberField;
                calledNumberFieldTextBox.Text = software.CalledNumberField;
                calledAreaFieldTextBox.Text = software.CalledAreaField;
                callStartDateFieldTextBox.Text = software.CallStartDateField;
                callStartTimeFieldTextBox.Text = software.CallStartTimeField;
                callTimeSpanFieldTextBox.Text = software.CallTimeSpanField;
                moneyFieldTextBox.Text = software.MoneyField;
            }
            else if(software.Type == (int)Constants.COLLECTION_SOFTWARE_TYPE.FILE)
            {
                this.softwareTypeComboBox.Text = "读文件";
                this.tabControl.TabPages.Remove(this.dbTypeTabPage);
                if (tabControl.TabPages.IndexOf(fileTypeTabPage) == -1)
                {
                    this.tabControl.TabPages.Add(this.fileTypeTabPage);
                }
                filenameFormatTextBox.Text = software.FilenameFormat;
                filenameExtTextBox.Text = software.FilenameExt;
                // Integer positions are shown as decimal text, for example 12 becomes "12".
                // StoreData parses them back with Convert.ToInt32.
                callNumberStartTextBox.Text = software.CallNumberStart.ToString();
                callNumberEndTextBox.Text = software.CallNumberEnd.ToString();
                calledNumberStartTextBox.Text = software.CalledNumberStart.ToString();
                calledNumberEndTextBox.Text = software.CalledNumberEnd.ToString();
                callStartTimeStartTextBox.Text = software.CallStartTimeStart.ToString();
                callStartTimeEndTextBox.Text = software.CallStartTimeEnd.ToString();
                callTimeSpanStartTextBox.Text = software.CallTimeSpanStart.ToString();
                callTimeSpanEndTextBox.Text = software.CallTimeSpanEnd.ToString();
                calledAreaStartTextBox.Text = software.CalledAreaStart.ToString();
                calledAreaEndTextBox.Text = software.CalledAreaEnd.ToString();
                moneyStartTextBox.Text = software.MoneyStart.ToString();
                moneyEndTextBox.Text = software.MoneyEnd.ToString();
            }
        }

        /// <summary>
        /// Returns true for any input, so the save path always goes on to the file dialog.
        /// </summary>
        private bool ValidateData()
        {
            return true;
        }

        /// <summary>
        /// Copies the controls into software, creating it if needed. The comparisons below assume
        /// that each combo's item order matches its enum values, with the first item being DB.
        /// </summary>
        private void StoreData()
        {
            if (software == null)
            {
                software = new Software();
            }
            software.Name = nameTextBox.Text.Trim();
            software.CallStartDateFormat = callStartDateFormatTextBox.Text.Trim();
            software.CallStartTimeFormat = callStartTimeFormatTextBox.Text.Trim();
            // The selected index is stored directly, and it is -1 if no item is chosen. LoadData
            // only maps back the two enum values it checks.
            software.CallTimeSpanType = callTimeSpanTypeComboBox.SelectedIndex;
            int softwareType = softwareTypeComboBox.SelectedIndex;
            // Only the branch for the chosen type updates its fields. Fields of the other type
            // keep whatever the object already held.
            software.Type = softwareType;
            if (softwareType == (int)Constants.COLLECTION_SOFTWARE_TYPE.DB)
            {
                // The database kind is always set to SQL here; nothing on the form chooses it.
                software.DbType = (int)Constants.COLLECTION_SOFTWARE_DB_TYPE.SQL;
                software.DbConnectionString = dbConnectionStringTextBox.Text.Trim();
                software.DbQuerySql = dbQuerySqlTextBox.Text.Trim();
                software.CallNumberField = callNumberFieldTextBox.Text.Trim();
                software.CalledNumberField = calledNumberFieldTextBox.Text.Trim();
                software.CalledAreaField = calledAreaFieldTextBox.Text.Trim();
                software.CallStartDateField = callStartDateFieldTextBox.Text.Trim();
                software.CallStartTimeField = callStartTimeFieldTextBox.Text.Trim();
                software.CallTimeSpanField = callTimeSpanFieldTextBox.Text.Trim();
                software.MoneyField = moneyFieldTextBox.Text.Trim();
            }
            else if (softwareType == (int)Constants.COLLECTION_SOFTWARE_TYPE.FILE)
            {
                // The file kind is always set to TXT.
                software.FileType = (int)Constants.COLLECTION_SOFTWARE_FILE_TYPE.TXT;
                software.FilenameFormat = filenameFormatTextBox.Text.Trim();
                software.FilenameExt = filenameExtTextBox.Text.Trim();
                // Convert.ToInt32 throws FormatException on empty or non-numeric text, such as ""
                // or "a1". The fields assigned before the failing one are already changed on
                // software, and StoreSoftware is not reached.
                software.CallNumberStart = Convert.ToInt32(callNumberStartTextBox.Text.Trim());
                software.CallNumberEnd = Convert.ToInt32(callNumberEndTextBox.Text.Trim());
                software.CalledNumberStart = Convert.ToInt32(calledNumberStartTextBox.Text.Trim());
                software.CalledNumberEnd = Convert.ToInt32(calledNumberEndTextBox.Text.Trim());
                software.CallStartTimeStart = Convert.ToInt32(callStartTimeStartTextBox.Text.Trim());
                software.CallStartTimeEnd = Convert.ToInt32(callStartTimeEndTextBox.Text.Trim());
                software.CallTimeSpanStart = Convert.ToInt32(callTimeSpanStartTextBox.Text.Trim());
                software.CallTimeSpanEnd = Convert.ToInt32(callTimeSpanEndTextBox.Text.Trim());
                software.CalledAreaStart = Convert.ToInt32(calledAreaStartTextBox.Text.Trim());
                software.CalledAreaEnd = Convert.ToInt32(calledAreaEndTextBox.Text.Trim());
                software.MoneyStart = Convert.ToInt32(moneyStartTextBox.Text.Trim());
                software.MoneyEnd = Convert.ToInt32(moneyEndTextBox.Text.Trim());
            }
        }
        #endregion

        /// <summary>
        /// Shows only the tab page for the chosen type. An index that matches neither type leaves
        /// the pages unchanged.
        /// </summary>
        private void softwareTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int softwareType = softwareTypeComboBox.SelectedIndex;
            if (softwareType == (int)Constants.COLLECTION_SOFTWARE_TYPE.DB)
            {
                // Removing before adding means that, after a switch, the tab control holds exactly
                // one of the two pages.
                this.tabControl.TabPages.Remove(this.fileTypeTabPage);
                if (tabControl.TabPages.IndexOf(dbTypeTabPage) == -1)
                {
                    this.tabControl.TabPages.Add(this.dbTypeTabPage);
                }
            }
            else if (softwareType == (int)Constants.COLLECTION_SOFTWARE_TYPE.FILE)
            {
                this.tabControl.TabPages.Remove(this.dbTypeTabPage);
                if (this.tabControl.TabPages.IndexOf(this.fileTypeTabPage) == -1)
                {
                    this.tabControl.TabPages.Add(this.fileTypeTabPage);
                }
            }
        }

        /// <summary>
        /// Lets the user pick an XML file under the Softwares folder of the data directory, then
        /// replaces software with the loaded record. LoadData then refreshes the controls from it;
        /// cancelling changes nothing.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = System.IO.Path.Combine(Util.GetDataDirectory(), "Softwares");
            fileDialog.Filter = "Xml Files(*.xml)|*.xml";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string filename = fileDialog.FileName;
                software = SoftwareManager.LoadSoftware(filename);
                LoadData();
            }
        }

        /// <summary>
        /// StoreData runs only after a file name is confirmed, so cancelling the dialog leaves
        /// software as it was. The object is written only after all controls are copied into it.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            if (ValidateData())
            {
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.InitialDirectory = System.IO.Path.Combine(Util.GetDataDirectory(), "Softwares");
                fileDialog.Filter = "Xml Files(*.xml)|*.xml";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filename = fileDialog.FileName;
                    StoreData();
                    SoftwareManager.StoreSoftware(filename, software);
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container when it exists, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control and both tab pages. Item order in softwareTypeComboBox (database
        /// first, file second) and in callTimeSpanTypeComboBox is what the SelectedIndex
        /// comparisons elsewhere rely on. Each file position box starts at "0", so StoreData can
        /// parse it even if untouched. Both pages are added here; the constructor then removes the
        /// file page.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.softwareTypeComboBox = new System.Windows.Forms.ComboBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.label52 = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.dbTypeTabPage = new System.Windows.Forms.TabPage();
            this.fileTypeTabPage = new System.Windows.Forms.TabPage();
            this.dbConnectionStringTextBox = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.dbQuerySqlTextBox = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.callStartTimeEndTextBox = new System.Windows.Forms.TextBox();
            this.callStartTimeStartTextBox = new System.Windows.Forms.TextBox();
            this.label58 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.label60 = new System.Windows.Forms.Label();
            this.calledNumberEndTextBox = new System.Windows.Forms.TextBox();
            this.calledNumberStartTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.callNumberEndTextBox = new System.Windows.Forms.TextBox();
            this.callNumberStartTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.callNumberFieldTextBox = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.calledNumberFieldTextBox = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.calledAreaFieldTextBox = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.callStartDateFieldTextBox = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.callTimeSpanFieldTextBox = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.callStartTimeFieldTextBox = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.moneyFieldTextBox = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.callTimeSpanEndTextBox = new System.Windows.Forms.TextBox();
            this.callTimeSpanStartTextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.calledAreaEndTextBox = new System.Windows.Forms.TextBox();
            this.calledAreaStartTextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.moneyEndTextBox = new System.Windows.Forms.TextBox();
            this.moneyStartTextBox = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.openButton = new System.Windows.Forms.Button();
            this.filenameFormatTextBox = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.filenameExtTextBox = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.callStartDateFormatTextBox = new System.Windows.Forms.TextBox();
            this.callStartTimeFormatTextBox = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.callTimeSpanTypeComboBox = new System.Windows.Forms.ComboBox();
            this.tabControl.SuspendLayout();
            this.dbTypeTabPage.SuspendLayout();
            this.fileTypeTabPage.SuspendLayout();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 78);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "话单读取方式";

            this.softwareTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.softwareTypeComboBox.FormattingEnabled = true;
            this.softwareTypeComboBox.Items.AddRange(new object[] {
            "读数据库",
            "读文件"});
            this.softwareTypeComboBox.Location = new System.Drawing.Point(99, 78);
            this.softwareTypeComboBox.Name = "softwareTypeComboBox";
            this.softwareTypeComboBox.Size = new System.Drawing.Size(159, 20);
            this.softwareTypeComboBox.TabIndex = 2;
            this.softwareTypeComboBox.Tag = "";
            this.softwareTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.softwareTypeComboBox_SelectedIndexChanged);

            this.nameTextBox.Location = new System.Drawing.Point(99, 23);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(159, 21);
            this.nameTextBox.TabIndex = 7;

            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(16, 32);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(77, 12);
            this.label52.TabIndex = 6;
            this.label52.Text = "计费软件名称";

            this.tabControl.Controls.Add(this.dbTypeTabPage);
            this.tabControl.Controls.Add(this.fileTypeTabPage);
            this.tabControl.Location = new System.Drawing.Point(18, 152);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(660, 323);
            this.tabControl.TabIndex = 8;

            this.dbTypeTabPage.Controls.Add(this.moneyFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label34);
            this.dbTypeTabPage.Controls.Add(this.callStartTimeFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label33);
            this.dbTypeTabPage.Controls.Add(this.callTimeSpanFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label32);
            this.dbTypeTabPage.Controls.Add(this.callStartDateFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label31);
            this.dbTypeTabPage.Controls.Add(this.calledAreaFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label30);
            this.dbTypeTabPage.Controls.Add(this.calledNumberFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label29);
            this.dbTypeTabPage.Controls.Add(this.callNumberFieldTextBox);
            this.dbTypeTabPage.Controls.Add(this.label28);
            this.dbTypeTabPage.Controls.Add(this.dbQuerySqlTextBox);
            this.dbTypeTabPage.Controls.Add(this.label27);
            this.dbTypeTabPage.Controls.Add(this.dbConnectionStringTextBox);
            this.dbTypeTabPage.Controls.Add(this.label26);
            this.dbTypeTabPage.Location = new System.Drawing.Point(4, 22);
            this.dbTypeTabPage.Name = "dbTypeTabPage";
            this.dbTypeTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.dbTypeTabPage.Size = new System.Drawing.Size(652, 297);
            this.dbTypeTabPage.TabIndex = 0;
            this.dbTypeTabPage.Text = "读数据库方式设置";
            this.dbTypeTabPage.UseVisualStyleBackColor = true;

            this.fileTypeTabPage.Controls.Add(this.filenameExtTextBox);
            this.fileTypeTabPage.Controls.Add(this.label18);
            this.fileTypeTabPage.Controls.Add(this.filenameFormatTextBox);
            this.fileTypeTabPage.Controls.Add(this.label17);
            this.fileTypeTabPage.Controls.Add(this.moneyEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.moneyStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label14);
            this.fileTypeTabPage.Controls.Add(this.label15);
            this.fileTypeTabPage.Controls.Add(this.label16);
            this.fileTypeTabPage.Controls.Add(this.calledAreaEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.calledAreaStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label11);
            this.fileTypeTabPage.Controls.Add(this.label12);
            this.fileTypeTabPage.Controls.Add(this.label13);
            this.fileTypeTabPage.Controls.Add(this.callTimeSpanEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.callTimeSpanStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label8);
            this.fileTypeTabPage.Controls.Add(this.label9);
            this.fileTypeTabPage.Controls.Add(this.label10);
            this.fileTypeTabPage.Controls.Add(this.callStartTimeEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.callStartTimeStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label58);
            this.fileTypeTabPage.Controls.Add(this.label59);
            this.fileTypeTabPage.Controls.Add(this.label60);
            this.fileTypeTabPage.Controls.Add(this.calledNumberEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.calledNumberStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label4);
            this.fileTypeTabPage.Controls.Add(this.label5);
            this.fileTypeTabPage.Controls.Add(this.label6);
            this.fileTypeTabPage.Controls.Add(this.callNumberEndTextBox);
            this.fileTypeTabPage.Controls.Add(this.callNumberStartTextBox);
            this.fileTypeTabPage.Controls.Add(this.label3);
            this.fileTypeTabPage.Controls.Add(this.label2);
            this.fileTypeTabPage.Controls.Add(this.label7);
            this.fileTypeTabPage.Location = new System.Drawing.Point(4, 22);
            this.fileTypeTabPage.Name = "fileTypeTabPage";
            this.fileTypeTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.fileTypeTabPage.Size = new System.Drawing.Size(652, 297);
            this.fileTypeTabPage.TabIndex = 1;
            this.fileTypeTabPage.Text = "读文件方式设置";
            this.fileTypeTabPage.UseVisualStyleBackColor = true;

            this.dbConnectionStringTextBox.Location = new System.Drawing.Point(138, 22);
            this.dbConnectionStringTextBox.Name = "dbConnectionStringTextBox";
            this.dbConnectionStringTextBox.Size = new System.Drawing.Size(460, 21);
            this.dbConnectionStringTextBox.TabIndex = 21;

            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(31, 25);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(101, 12);
            this.label26.TabIndex = 20;
            this.label26.Text = "数据库连接字符串";

            this.dbQuerySqlTextBox.Location = new System.Drawing.Point(138, 46);
            this.dbQuerySqlTextBox.Name = "dbQuerySqlTextBox";
            this.dbQuerySqlTextBox.Size = new System.Drawing.Size(460, 21);
            this.dbQuerySqlTextBox.TabIndex = 23;

            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(37, 49);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(95, 12);
            this.label27.TabIndex = 22;
            this.label27.Text = "话单查询sql语句";

            this.callStartTimeEndTextBox.Location = new System.Drawing.Point(287, 154);
            this.callStartTimeEndTextBox.Name = "callStartTimeEndTextBox";
            this.callStartTimeEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.callStartTimeEndTextBox.TabIndex = 54;
            this.callStartTimeEndTextBox.Text = "0";

            this.callStartTimeStartTextBox.Location = new System.Drawing.Point(182, 154);
            this.callStartTimeStartTextBox.Name = "callStartTimeStartTextBox";
            this.callStartTimeStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.callStartTimeStartTextBox.TabIndex = 53;
            this.callStartTimeStartTextBox.Text = "0";

            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(354, 158);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(17, 12);
            this.label58.TabIndex = 52;
            this.label58.Text = "列";

            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(252, 158);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(29, 12);
            this.label59.TabIndex = 51;
            this.label59.Text = "列至";

            this.label60.AutoSize = true;
            this.label60.Location = new System.Drawing.Point(101, 154);
            this.label60.Name = "label60";
            this.label60.Size = new System.Drawing.Size(65, 12);
            this.label60.TabIndex = 50;
            this.label60.Text = "通话时间从";

            this.calledNumberEndTextBox.Location = new System.Drawing.Point(287, 127);
            this.calledNumberEndTextBox.Name = "calledNumberEndTextBox";
            this.calledNumberEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.calledNumberEndTextBox.TabIndex = 49;
            this.calledNumberEndTextBox.Text = "0";

            this.calledNumberStartTextBox.Location = new System.Drawing.Point(182, 127);
            this.calledNumberStartTextBox.Name = "calledNumberStartTextBox";
            this.calledNumberStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.calledNumberStartTextBox.TabIndex = 48;
            this.calledNumberStartTextBox.Text = "0";

            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(354, 131);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 47;
            this.label4.Text = "列";

            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(252, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 12);
            this.label5.TabIndex = 46;
            this.label5.Text = "列至";

            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(101, 127);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 45;
            this.label6.Text = "被叫号码从";

            this.callNumberEndTextBox.Location = new System.Drawing.Point(287, 94);
            this.callNumberEndTextBox.Name = "callNumberEndTextBox";
            this.callNumberEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.callNumberEndTextBox.TabIndex = 44;
            this.callNumberEndTextBox.Text = "0";

            this.callNumberStartTextBox.Location = new System.Drawing.Point(182, 94);
            this.callNumberStartTextBox.Name = "callNumberStartTextBox";
            this.callNumberStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.callNumberStartTextBox.TabIndex = 43;
            this.callNumberStartTextBox.Text = "0";

            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(354, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 42;
            this.label3.Text = "列";

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(252, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 41;
            this.label2.Text = "列至";

            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(101, 94);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 12);
            this.label7.TabIndex = 40;
            this.label7.Text = "主叫号码从";

            this.callNumberFieldTextBox.Location = new System.Drawing.Point(138, 96);
            this.callNumberFieldTextBox.Name = "callNumberFieldTextBox";
            this.callNumberFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.callNumberFieldTextBox.TabIndex = 25;

            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(37, 99);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(77, 12);
            this.label28.TabIndex = 24;
            this.label28.Text = "主叫号码字段";

            this.calledNumberFieldTextBox.Location = new System.Drawing.Point(138, 124);
            this.calledNumberFieldTextBox.Name = "calledNumberFieldTextBox";
            this.calledNumberFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.calledNumberFieldTextBox.TabIndex = 27;

            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(37, 127);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(77, 12);
            this.label29.TabIndex = 26;
            this.label29.Text = "被叫号码字段";

            this.calledAreaFieldTextBox.Location = new System.Drawing.Point(138, 155);
            this.calledAreaFieldTextBox.Name = "calledAreaFieldTextBox";
            this.calledAreaFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.calledAreaFieldTextBox.TabIndex = 29;

            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(37, 158);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(77, 12);
            this.label30.TabIndex = 28;
            this.label30.Text = "被叫地点字段";

            this.callStartDateFieldTextBox.Location = new System.Drawing.Point(439, 91);
            this.callStartDateFieldTextBox.Name = "callStartDateFieldTextBox";
            this.callStartDateFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.callStartDateFieldTextBox.TabIndex = 31;

            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(324, 99);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(113, 12);
            this.label31.TabIndex = 30;
            this.label31.Text = "通话时间字段(日期)";

            this.callTimeSpanFieldTextBox.Location = new System.Drawing.Point(439, 155);
            this.callTimeSpanFieldTextBox.Name = "callTimeSpanFieldTextBox";
            this.callTimeSpanFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.callTimeSpanFieldTextBox.TabIndex = 33;

            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(356, 158);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(77, 12);
            this.label32.TabIndex = 32;
            this.label32.Text = "通话时长字段";

            this.callStartTimeFieldTextBox.Location = new System.Drawing.Point(439, 121);
            this.callStartTimeFieldTextBox.Name = "callStartTimeFieldTextBox";
            this.callStartTimeFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.callStartTimeFieldTextBox.TabIndex = 35;

            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(324, 127);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(113, 12);
            this.label33.TabIndex = 34;
            this.label33.Text = "通话时间字段(时间)";

            this.moneyFieldTextBox.Location = new System.Drawing.Point(439, 185);
            this.moneyFieldTextBox.Name = "moneyFieldTextBox";
            this.moneyFieldTextBox.Size = new System.Drawing.Size(159, 21);
            this.moneyFieldTextBox.TabIndex = 37;

            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(380, 185);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(53, 12);
            this.label34.TabIndex = 36;
            this.label34.Text = "费用字段";

            this.callTimeSpanEndTextBox.Location = new System.Drawing.Point(287, 187);
            this.callTimeSpanEndTextBox.Name = "callTimeSpanEndTextBox";
            this.callTimeSpanEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.callTimeSpanEndTextBox.TabIndex = 59;
            this.callTimeSpanEndTextBox.Text = "0";

            this.callTimeSpanStartTextBox.Location = new System.Drawing.Point(182, 187);
            this.callTimeSpanStartTextBox.Name = "callTimeSpanStartTextBox";
            this.callTimeSpanStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.callTimeSpanStartTextBox.TabIndex = 58;
            this.callTimeSpanStartTextBox.Text = "0";

            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(354, 191);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 12);
            this.label8.TabIndex = 57;
            this.label8.Text = "列";

            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(252, 191);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 12);
            this.label9.TabIndex = 56;
            this.label9.Text = "列至";

            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(101, 187);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 55;
            this.label10.Text = "通话时长从";

            this.calledAreaEndTextBox.Location = new System.Drawing.Point(287, 219);
            this.calledAreaEndTextBox.Name = "calledAreaEndTextBox";
            this.calledAreaEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.calledAreaEndTextBox.TabIndex = 64;
            this.calledAreaEndTextBox.Text = "0";

            this.calledAreaStartTextBox.Location = new System.Drawing.Point(182, 219);
            this.calledAreaStartTextBox.Name = "calledAreaStartTextBox";
            this.calledAreaStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.calledAreaStartTextBox.TabIndex = 63;
            this.calledAreaStartTextBox.Text = "0";

            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(354, 223);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 62;
            this.label11.Text = "列";

            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(252, 223);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(29, 12);
            this.label12.TabIndex = 61;
            this.label12.Text = "列至";

            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(101, 219);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(65, 12);
            this.label13.TabIndex = 60;
            this.label13.Text = "被叫地点从";

            this.moneyEndTextBox.Location = new System.Drawing.Point(287, 249);
            this.moneyEndTextBox.Name = "moneyEndTextBox";
            this.moneyEndTextBox.Size = new System.Drawing.Size(61, 21);
            this.moneyEndTextBox.TabIndex = 69;
            this.moneyEndTextBox.Text = "0";

            this.moneyStartTextBox.Location = new System.Drawing.Point(182, 249);
            this.moneyStartTextBox.Name = "moneyStartTextBox";
            this.moneyStartTextBox.Size = new System.Drawing.Size(64, 21);
            this.moneyStartTextBox.TabIndex = 68;
            this.moneyStartTextBox.Text = "0";

            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(354, 253);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(17, 12);
            this.label14.TabIndex = 67;
            this.label14.Text = "列";

            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(252, 253);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(29, 12);
            this.label15.TabIndex = 66;
            this.label15.Text = "列至";

            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(101, 249);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(65, 12);
            this.label16.TabIndex = 65;
            this.label16.Text = "费    用从";

            this.saveButton.Location = new System.Drawing.Point(582, 21);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 10;
            this.saveButton.Text = "保  存";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);

            this.openButton.Location = new System.Drawing.Point(501, 21);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 23);
            this.openButton.TabIndex = 9;
            this.openButton.Text = "打  开";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);

            this.filenameFormatTextBox.Location = new System.Drawing.Point(184, 21);
            this.filenameFormatTextBox.Name = "filenameFormatTextBox";
            this.filenameFormatTextBox.Size = new System.Drawing.Size(133, 21);
            this.filenameFormatTextBox.TabIndex = 71;

            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(101, 24);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 12);
            this.label17.TabIndex = 70;
            this.label17.Text = "文件名格式";

            this.filenameExtTextBox.Location = new System.Drawing.Point(184, 49);
            this.filenameExtTextBox.Name = "filenameExtTextBox";
            this.filenameExtTextBox.Size = new System.Drawing.Size(133, 21);
            this.filenameExtTextBox.TabIndex = 73;

            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(101, 52);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(65, 12);
            this.label18.TabIndex = 72;
            this.label18.Text = "文件名后缀";

            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(283, 78);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(101, 12);
            this.label19.TabIndex = 11;
            this.label19.Text = "通话起始日期格式";

            this.callStartDateFormatTextBox.Location = new System.Drawing.Point(390, 75);
            this.callStartDateFormatTextBox.Name = "callStartDateFormatTextBox";
            this.callStartDateFormatTextBox.Size = new System.Drawing.Size(159, 21);
            this.callStartDateFormatTextBox.TabIndex = 12;

            this.callStartTimeFormatTextBox.Location = new System.Drawing.Point(390, 100);
            this.callStartTimeFormatTextBox.Name = "callStartTimeFormatTextBox";
            this.callStartTimeFormatTextBox.Size = new System.Drawing.Size(159, 21);
            this.callStartTimeFormatTextBox.TabIndex = 14;

            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(283, 103);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(101, 12);
            this.label20.TabIndex = 13;
            this.label20.Text = "通话起始时间格式";

            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(307, 128);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(77, 12);
            this.label21.TabIndex = 15;
            this.label21.Text = "通话时长类型";

            this.callTimeSpanTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callTimeSpanTypeComboBox.FormattingEnabled = true;
            this.callTimeSpanTypeComboBox.Items.AddRange(new object[] {
            "HH:mm:ss字符串",
            "int字符串"});
            this.callTimeSpanTypeComboBox.Location = new System.Drawing.Point(390, 128);
            this.callTimeSpanTypeComboBox.Name = "callTimeSpanTypeComboBox";
            this.callTimeSpanTypeComboBox.Size = new System.Drawing.Size(159, 20);
            this.callTimeSpanTypeComboBox.TabIndex = 17;
            this.callTimeSpanTypeComboBox.Tag = "";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 478);
            this.Controls.Add(this.callTimeSpanTypeComboBox);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.callStartTimeFormatTextBox);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.callStartDateFormatTextBox);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label52);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.softwareTypeComboBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SoftwareForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "电话计费软件定义";
            this.tabControl.ResumeLayout(false);
            this.dbTypeTabPage.ResumeLayout(false);
            this.dbTypeTabPage.PerformLayout();
            this.fileTypeTabPage.ResumeLayout(false);
            this.fileTypeTabPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
