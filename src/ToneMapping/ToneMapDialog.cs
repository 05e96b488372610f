/*
 * Shows tone-mapped results in one or two ToneMapPreview panes inside a split container, and lets
 * the user switch between single, side-by-side and stacked arrangements. A caller runs
 * ComputeLayout with the image size first, which sizes the window to the screen and picks a
 * preferred single-pane and two-pane layout. ApplyResults then applies one of these layouts and
 * loads a document into each pane, and the toolbar buttons call ApplyLayout later. The parameters
 * of each pane can be saved to a .wps file and loaded back. Closing asks for confirmation once
 * enough parameter changes have been counted, unless the close came through AppHost's close
 * request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using hdr.Properties;
using Imaging;
using Imaging2;
using DicomImport;
using Metadata;
using JpegTransforms;
using HdrMerge;

namespace ToneMapping
{
	/// <summary>
	/// 色调映射预览对话框。
	/// </summary>
	public class ToneMapDialog : ComponentFactory.Krypton.Toolkit.KryptonForm
	{
        //总调用次数
        private int _calledTimes = 0;
        //是否询问保存更改
        private bool _autoSave = true;

        /// <summary>
        /// Shared by the save and load file dialogs, so both list only .wps files.
        /// </summary>
        static readonly string _kFilter = "Parameter Set File (*.wps)|*.wps";

        /// <summary>
        /// Height in pixels set aside under the image when ComputeLayout scores the layouts with a
        /// bottom bar.
        /// </summary>
        int _bottomBar_Size = 192;
        /// <summary>
        /// Width in pixels set aside beside the image when ComputeLayout scores the layouts with a
        /// right bar.
        /// </summary>
        int _rightBar_Size = 271;

        /// <summary>
        /// Set by ComputeLayout. ApplyLayout sizes the window to its width and height, so it stays
        /// an empty rectangle until ComputeLayout has run.
        /// </summary>
        Rectangle _workingRect;					//整个窗口的可用尺寸

        /// <summary>
        /// This field and _twolayout are chosen by ComputeLayout and stay null until it runs.
        /// ApplyResults and the single-view button fall back on them.
        /// </summary>
        SplitLayout _orginalLayout;		//对单视图的界面横竖
        SplitLayout _twolayout;		//对双视图的界面横竖
        /// <summary>
        /// 当前的布局方式
        /// </summary>
        public SplitLayout currentLayout;
        private System.ComponentModel.IContainer components;
        private ComponentFactory.Krypton.Toolkit.KryptonManager zz_kryptonManager;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel zz_kryptonPanel;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;
        private ComponentFactory.Krypton.Toolkit.KryptonSplitContainer kryptonSplitContainer;
        private ToneMapPreview zz_preview;
        private ToneMapPreview zz_preview2;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton VButton;
        private System.Windows.Forms.ToolStripButton HButton;
        private System.Windows.Forms.ToolStripButton SingleShowButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;

		public ToneMapDialog()
		{
			InitializeComponent();
			
			// CloseRequested closes this dialog without the save prompt. ParametersChanged only
			// counts calls, and the count feeds the prompt threshold in the FormClosing handler.
			AppHost.CloseRequested.Subscribe(new Notifier<object>.Handler(Event_FormClosing));
            AppHost.ParametersChanged.Subscribe(new Notifier<bool>.Handler(OnParametersChanged));
		}

        void OnParametersChanged(object sender, bool e)
        {
            // The bool payload is ignored. Only the number of notifications matters, and it is
            // compared against kMinCallTimes when closing.
            ++_calledTimes;
        }

        void Event_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            //如果被调用次数大于2，就弹出保存框
            if (_autoSave && _calledTimes > kMinCallTimes && ImageState.Context.promptForPreviewChanged.GetValue())
            {
                //提示保存吗
                ExitConfirmDialog dialog = new ExitConfirmDialog();
                dialog.ShowDialog(this);

                // When Confirmed is false, the close is cancelled and the dialog stays open. The
                // prompt is disposed either way.
                if (!dialog.Confirmed)
                    e.Cancel = true;
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Handles AppHost.CloseRequested. It closes the dialog only when the sender's form is this
        /// dialog. Clearing _autoSave first makes the FormClosing overload skip the confirmation
        /// prompt, so this path closes without asking.
        /// </summary>
        void Event_FormClosing(object sender, object p)
        {
            Control control = sender as Control;
            if (control.FindForm().Equals(this))
            {
            	_autoSave = false;

                this.Close();
            }
        }


		private void EffectButton_Click(object sender, System.EventArgs e)
		{
            // Records single-pane mode in the shared context. Pressed while already in a single
            // layout, the button flips between rows and columns. From a two-pane layout it returns
            // to the single layout that ComputeLayout preferred.
            ImageState.Context.previewImageNumber.SetValue(1);
            //效果预览
            #region 效果预览
            if (currentLayout.Equals(SplitLayout.RowsSingle))
            {
                ApplyLayout(SplitLayout.ColumnsSingle);
            }
            else if(currentLayout.Equals(SplitLayout.ColumnsSingle))
            {
                ApplyLayout(SplitLayout.RowsSingle);
            }
            else
            {
                ApplyLayout(_orginalLayout);
            }
            #endregion
		}

        private void VButton_Click(object sender, System.EventArgs e)
        {
            // Both two-pane buttons store 2 in the shared previewImageNumber. This one gives
            // side-by-side panes, because a Vertical split container puts its splitter upright.
            ImageState.Context.previewImageNumber.SetValue(2);
            //两个视图的调节
            #region 两个视图的调节
            ApplyLayout(SplitLayout.ColumnsTwo);
            #endregion
        }

        private void HButton_Click(object sender, System.EventArgs e)
        {
            // Same as VButton, but the panes are stacked one above the other.
            ImageState.Context.previewImageNumber.SetValue(2);
            //两个视图的调节
            #region 两个视图的调节
            ApplyLayout(SplitLayout.RowsTwo);
            #endregion
        }

		
		/// <summary>
		/// previewImageNumber 1 selects the single-pane layout and any other value the two-pane
		/// layout; the layout is applied before the documents load into the panes.
		/// </summary>
		public void ApplyResults(ImageDocument first, ImageDocument second, int previewImageNumber)
		{
			if(previewImageNumber == 1)
				ApplyLayout(_orginalLayout);
			else
				ApplyLayout(_twolayout);

			// Both panes are loaded even in single-pane mode. In that mode the second pane sits in
			// the collapsed Panel2.
			zz_preview.LoadDocument(first);
			zz_preview2.LoadDocument(second);
		}

        /// <summary>
        /// Takes the image width and height in pixels. Each candidate layout is scored by the
        /// largest scale at which the image fits in the space left beside or under its bar, and the
        /// larger score wins.
        /// </summary>
        public void ComputeLayout(int width, int height)
        {
            Rectangle rect = Screen.PrimaryScreen.Bounds;

            int screenW = rect.Width;
            int screenH = Screen.PrimaryScreen.Bounds.Height;

            // The margin is one sixty-fourth of the screen on every side. For example, 1920x1080
            // gives margins of 30 and 16 (integer division) and a working area of 1860x1048.
            int wrapW = screenW / 64;
            int wrapH = screenH / 64;

            _workingRect = new Rectangle();
            _workingRect.X = wrapW;
            _workingRect.Y = wrapH;
            _workingRect.Width = screenW - wrapW - wrapW;
            _workingRect.Height = screenH - wrapH - wrapH;
            

            //And make a little adjustment for different layout
            double scale1 = System.Math.Min(1.0 * (_workingRect.Width - _rightBar_Size) / width, 1.0 * _workingRect.Height / height);
            // scale1 keeps the right bar beside the image, and scale2 keeps the bottom bar under
            // it. For a 1000x1000 image on 1860x1048 they come to 1.048 and 0.856, so RowsSingle
            // wins; a tie goes to ColumnsSingle.
            double scale2 = System.Math.Min(1.0 * _workingRect.Width / width, 1.0 * (_workingRect.Height - _bottomBar_Size) / height);

            //Choose the correct Layout for calculating the window dimension
            if (scale1 > scale2)
                _orginalLayout = SplitLayout.RowsSingle;
            else
                _orginalLayout = SplitLayout.ColumnsSingle;

            //以这些为分界点
            double scale3 = System.Math.Min(1.0 * (_workingRect.Width - _rightBar_Size) / width, 1.0 * (_workingRect.Height / 2) / height);
            // scale3 halves the height (integer halving) for stacked panes, and scale4 halves the
            // width for side-by-side panes. The same 1000x1000 image gives 0.524 against 0.856, so
            // ColumnsTwo is chosen.
            double scale4 = System.Math.Min(1.0 * _workingRect.Width / 2.0 / width, 1.0 * (_workingRect.Height - _bottomBar_Size) / height);

            //Choose the correct Layout for calculating the window dimension
            if (scale3 > scale4)
                _twolayout = SplitLayout.RowsTwo;
            else
                _twolayout = SplitLayout.ColumnsTwo;
        }

        /// <summary>
        /// Every call resizes the window to the working rectangle at its current position, then
        /// sets up the split container. Layouts are matched by reference against the four static
        /// SplitLayout instances; any other value only resizes and repaints. In each case the
        /// orientation passed to the previews is the opposite of the container's.
        /// </summary>
        public void ApplyLayout(SplitLayout layout)
        {
            currentLayout = layout;

            this.SetBounds(this.Location.X, this.Location.Y, _workingRect.Width, _workingRect.Height);

            //单视图
            if (currentLayout.Equals(SplitLayout.RowsSingle))
            {
                this.kryptonSplitContainer.Panel2Collapsed = true;
                this.kryptonSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                this.zz_preview.SetOrientation(System.Windows.Forms.Orientation.Vertical);
            }
            else if (currentLayout.Equals(SplitLayout.ColumnsSingle))
            {
                this.kryptonSplitContainer.Panel2Collapsed = true;
                this.kryptonSplitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
                this.zz_preview.SetOrientation(System.Windows.Forms.Orientation.Horizontal);
            }
        
            //两个视图
            else if (currentLayout.Equals(SplitLayout.RowsTwo))
            {
                this.kryptonSplitContainer.Panel2Collapsed = false;
                this.kryptonSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                // Set after Orientation and Panel2Collapsed change, so the half is measured along
                // the new split direction.
                this.kryptonSplitContainer.SplitterDistance = this.kryptonSplitContainer.Height / 2;

                this.zz_preview.SetOrientation(System.Windows.Forms.Orientation.Vertical);
                this.zz_preview2.SetOrientation(System.Windows.Forms.Orientation.Vertical);
            }
            else if (currentLayout.Equals(SplitLayout.ColumnsTwo))
            {
                this.kryptonSplitContainer.Panel2Collapsed = false;
                this.kryptonSplitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
                this.kryptonSplitContainer.SplitterDistance = this.kryptonSplitContainer.Width / 2;

                this.zz_preview.SetOrientation(System.Windows.Forms.Orientation.Horizontal);
                this.zz_preview2.SetOrientation(System.Windows.Forms.Orientation.Horizontal);
            }

            this.Invalidate();

        }


        private void Form_Closed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Both previews release their resources after the form has closed, including a second
            // pane hidden by a single layout.
            zz_preview.ReleaseResources();
            zz_preview2.ReleaseResources();
        }

        /// <summary>
        /// 保存参数设置
        /// </summary>
        private void Save_Th_Parms(object sender, System.EventArgs e)
        {
            SaveFileDialog openf = new SaveFileDialog();
            openf.InitialDirectory = ImageState.Context.currentPath.GetValue();
            openf.Filter = _kFilter;

            if (openf.ShowDialog(this) == DialogResult.OK)
            {
                String fName = openf.FileName;
                // The extension test ignores case. A name ending in .WPS is kept as typed, and
                // only a name without the extension gets .wps appended.
                if (!fName.ToLower().EndsWith(".wps"))
                {
                    fName += ".wps";
                }

                ParmsKeeper t_keeper = new ParmsKeeper(System.IO.Path.GetDirectoryName(fName),
                    System.IO.Path.GetFileName(fName));

                // The first pane's settings fill the L fields and the second pane's fill the R
                // fields. Each of the five parameters is stored through GetIntValue.
                ParameterSet p_ = zz_preview.Document.Settings;

                //提前设置方便写入
                t_keeper.AttrCount.SetValue(2);

                t_keeper.TmoModelL.SetValue(p_.GetParameter("TMOIndex").GetIntValue());
                t_keeper.StrengthL.SetValue(p_.GetParameter("Strength").GetIntValue());
                t_keeper.LuminanceL.SetValue(p_.GetParameter("Lum").GetIntValue());
                t_keeper.GammaL.SetValue(p_.GetParameter("Gamma").GetIntValue());
                t_keeper.FillLightL.SetValue(p_.GetParameter("FillLight").GetIntValue());

                ParameterSet p = zz_preview2.Document.Settings;
                t_keeper.TmoModelR.SetValue(p.GetParameter("TMOIndex").GetIntValue());
                t_keeper.StrengthR.SetValue(p.GetParameter("Strength").GetIntValue());
                t_keeper.LuminanceR.SetValue(p.GetParameter("Lum").GetIntValue());
                t_keeper.GammaR.SetValue(p.GetParameter("Gamma").GetIntValue());
                t_keeper.FillLightR.SetValue(p.GetParameter("FillLight").GetIntValue());

                // Writes only after AttrCount and all ten pane values have been set.
                t_keeper.Writeout();

            }
        }

        /// <summary>
        /// 加载之前保存过的设置文件
        /// </summary>
        private void Load_Th_Params(object sender, System.EventArgs e)
        {
            // Any exception from the dialog, the keeper or the parameter updates is shown through
            // ToneMapForm.ShowError and does not propagate.
            try
            {
                OpenFileDialog openf = new OpenFileDialog();
                openf.Filter = _kFilter;
                openf.Multiselect = false;
                openf.InitialDirectory = ImageState.Context.currentPath.GetValue();

                if (openf.ShowDialog(this) == DialogResult.OK)
                {
                    // The folder is remembered only on load; Save reads currentPath but never
                    // updates it.
                    ImageState.Context.currentPath.SetValue(System.IO.Path.GetDirectoryName(openf.FileNames[0]));

                    // With Multiselect off, FileNames[0] is the single chosen file.
                    ParmsKeeper t_keeper = new ParmsKeeper(System.IO.Path.GetDirectoryName(openf.FileNames[0]),
                        System.IO.Path.GetFileName(openf.FileNames[0]));

                    //------------------------取出来-------------------------
                    ParameterSet p_ = ParameterSet.Clone(zz_preview.Document.Settings);

                    // NeedsUpdate is set on TMOIndex before its value is loaded from the file, in
                    // both panes.
                    p_.GetParameter("TMOIndex").NeedsUpdate = true;
                    p_.GetParameter("TMOIndex").SetValue(t_keeper.TmoModelL.GetValue());
                    p_.GetParameter("Strength").SetValue(t_keeper.StrengthL.GetValue());
                    p_.GetParameter("Lum").SetValue(t_keeper.LuminanceL.GetValue());
                    p_.GetParameter("Gamma").SetValue(t_keeper.GammaL.GetValue());
                    p_.GetParameter("FillLight").SetValue(t_keeper.FillLightL.GetValue());

                    // Each pane gets its own rebuilt set through SetParameters. The file's L
                    // values go to the first pane and its R values to the second, matching the
                    // order used when saving.
                    zz_preview.SetParameters(p_);

                    ParameterSet p = ParameterSet.Clone(zz_preview2.Document.Settings);

                    p.GetParameter("TMOIndex").NeedsUpdate = true;
                    p.GetParameter("TMOIndex").SetValue(t_keeper.TmoModelR.GetValue());
                    p.GetParameter("Strength").SetValue(t_keeper.StrengthR.GetValue());
                    p.GetParameter("Lum").SetValue(t_keeper.LuminanceR.GetValue());
                    p.GetParameter("Gamma").SetValue(t_keeper.GammaR.GetValue());
                    p.GetParameter("FillLight").SetValue(t_keeper.FillLightR.GetValue());

                    zz_preview2.SetParameters(p);

                }

            }
            catch (System.Exception ex)
            {
                HdrToneMapping.ToneMapForm.ShowError(ex);
            }
        }

		private void Event_PreviewKeyPress(object sender, KeyEventArgs e)
		{
            // KeyPreview is on, so the form sees keys before its child controls. Only the first
            // preview receives them.
            zz_preview.HandleKeyShortcut(e.KeyCode);
		}

        /// <summary>
        /// Threshold for the close prompt. The prompt appears only when more than this many
        /// ParametersChanged notifications have arrived.
        /// </summary>
        const int kMinCallTimes = 2;//默认2次

		#region 资源 Code
		/// <summary>
		/// Disposes the designer's component container, which also owns the Krypton manager, and
		/// then lets the base form dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the control tree: a tool-strip container holds two nested Krypton panels around
		/// the split container, with zz_preview in Panel1 and zz_preview2 in Panel2. The toolbar
		/// buttons and the Save and Load menu items are wired to the handlers above. The splitter
		/// is fixed, so the user cannot drag it.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.zz_kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.zz_kryptonPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.kryptonSplitContainer = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this.zz_preview = new ToneMapPreview();
            this.zz_preview2 = new ToneMapPreview();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.VButton = new System.Windows.Forms.ToolStripButton();
            this.HButton = new System.Windows.Forms.ToolStripButton();
            this.SingleShowButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zz_kryptonPanel)).BeginInit();
            this.zz_kryptonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).BeginInit();
            this.kryptonPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer.Panel1)).BeginInit();
            this.kryptonSplitContainer.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer.Panel2)).BeginInit();
            this.kryptonSplitContainer.Panel2.SuspendLayout();
            this.kryptonSplitContainer.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // zz_kryptonManager
            // 
            this.zz_kryptonManager.GlobalPaletteMode = ComponentFactory.Krypton.Toolkit.PaletteModeManager.Office2007Black;
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.zz_kryptonPanel);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(701, 519);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(701, 544);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip);
            // 
            // zz_kryptonPanel
            // 
            this.zz_kryptonPanel.Controls.Add(this.kryptonPanel1);
            this.zz_kryptonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zz_kryptonPanel.Location = new System.Drawing.Point(0, 0);
            this.zz_kryptonPanel.Margin = new System.Windows.Forms.Padding(0);
            this.zz_kryptonPanel.Name = "kryptonPanel";
            this.zz_kryptonPanel.Size = new System.Drawing.Size(701, 519);
            this.zz_kryptonPanel.TabIndex = 0;
            // 
            // kryptonPanel1
            // 
            this.kryptonPanel1.Controls.Add(this.kryptonSplitContainer);
            this.kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonPanel1.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonPanel1.Name = "kryptonPanel1";
            this.kryptonPanel1.Size = new System.Drawing.Size(701, 519);
            this.kryptonPanel1.TabIndex = 0;
            // 
            // kryptonSplitContainer
            // 
            this.kryptonSplitContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.kryptonSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonSplitContainer.IsSplitterFixed = true;
            this.kryptonSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.kryptonSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.kryptonSplitContainer.Name = "kryptonSplitContainer1";
            // 
            // kryptonSplitContainer.Panel1
            // 
            this.kryptonSplitContainer.Panel1.Controls.Add(this.zz_preview);
            // 
            // kryptonSplitContainer.Panel2
            // 
            this.kryptonSplitContainer.Panel2.Controls.Add(this.zz_preview2);
            this.kryptonSplitContainer.SeparatorStyle = ComponentFactory.Krypton.Toolkit.SeparatorStyle.HighProfile;
            this.kryptonSplitContainer.Size = new System.Drawing.Size(701, 519);
            this.kryptonSplitContainer.SplitterDistance = 347;
            this.kryptonSplitContainer.SplitterWidth = 1;
            this.kryptonSplitContainer.TabIndex = 1;
            // 
            // zz_preview
            // 
            this.zz_preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zz_preview.Location = new System.Drawing.Point(0, 0);
            this.zz_preview.Name = "toneMapPreview1";
            this.zz_preview.Size = new System.Drawing.Size(347, 519);
            this.zz_preview.TabIndex = 0;
            // 
            // zz_preview2
            // 
            this.zz_preview2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zz_preview2.Location = new System.Drawing.Point(0, 0);
            this.zz_preview2.Name = "toneMapPreview2";
            this.zz_preview2.Size = new System.Drawing.Size(353, 519);
            this.zz_preview2.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.VButton,
            this.HButton,
            this.SingleShowButton,
            this.toolStripSeparator2,
            this.toolStripDropDownButton1});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(701, 25);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 2;
            // 
            // VButton
            // 
            this.VButton.Image = ((System.Drawing.Image)(Resources.application_split));
            this.VButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VButton.Name = "verticleStripButton";
            this.VButton.Size = new System.Drawing.Size(69, 22);
            this.VButton.Text = " Vertical";
            this.VButton.Click += new System.EventHandler(this.VButton_Click);
            // 
            // HButton
            // 
            this.HButton.Image = ((System.Drawing.Image)(Resources.application_tile_horizontal));
            this.HButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HButton.Name = "horizontalStripButton";
            this.HButton.Size = new System.Drawing.Size(85, 22);
            this.HButton.Text = " Horizontal";
            this.HButton.Click += new System.EventHandler(this.HButton_Click);
            // 
            // SingleShowButton
            // 
            this.SingleShowButton.Image = ((System.Drawing.Image)(Resources.application));
            this.SingleShowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SingleShowButton.Name = "singleViewStripButton";
            this.SingleShowButton.Size = new System.Drawing.Size(103, 22);
            this.SingleShowButton.Text = "Single Preview";
            this.SingleShowButton.Click += new System.EventHandler(this.EffectButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.loadToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(Resources.control_equalizer_blue));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(163, 22);
            this.toolStripDropDownButton1.Text = "Tonemap Parameter Set";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.Save_Th_Parms);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.loadToolStripMenuItem.Text = "Load";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.Load_Th_Params);
            // 
            // ToneMapDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(701, 544);
            this.Controls.Add(this.toolStripContainer1);
            this.MinimizeBox = false;
            this.Name = "ToneMapDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.StateActive.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.Text = "Tone Mapping Result Preview and Side-by-side Comparison";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Event_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Event_PreviewKeyPress);
            this.KeyPreview = true;
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zz_kryptonPanel)).EndInit();
            this.zz_kryptonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanel1)).EndInit();
            this.kryptonPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer.Panel1)).EndInit();
            this.kryptonSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer.Panel2)).EndInit();
            this.kryptonSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer)).EndInit();
            this.kryptonSplitContainer.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

		}
        



		#endregion
    }


    /// <summary>
    /// Describes a pane arrangement by orientation and pane count. The constructor is private, so
    /// instances are created only inside this class, and ToneMapDialog compares them by reference.
    /// </summary>
    public class SplitLayout
    {
        public readonly System.Windows.Forms.Orientation Orientation;
        public readonly int PanelCount;

        private SplitLayout(System.Windows.Forms.Orientation _orientation, int count)
        {
            Orientation = _orientation;
            PanelCount = count;
        }

        /// <summary>
        /// Column layouts place panes side by side with a Vertical split, and row layouts stack
        /// them with a Horizontal split, matching the container orientation that ApplyLayout sets.
        /// </summary>
        public static SplitLayout ColumnsTwo = new SplitLayout(System.Windows.Forms.Orientation.Vertical, 2);
        public static SplitLayout ColumnsSingle = new SplitLayout(System.Windows.Forms.Orientation.Vertical, 1);

        public static SplitLayout RowsTwo = new SplitLayout(System.Windows.Forms.Orientation.Horizontal, 2);
        public static SplitLayout RowsSingle = new SplitLayout(System.Windows.Forms.Orientation.Horizontal, 1);

    }
}
