/*
 * Builds a black panel with a title between < and > buttons and six score rows below it, and
 * passes button clicks on to subscribers as Backward or Forward. The constructor creates the child
 * controls using the initial 240x240 client size. PositionControls then spreads the score rows
 * evenly over the remaining height, and OnResize runs that layout again. Callers fill the panel
 * through SetTitle and SetScore.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BridaLor.CuberPC
{
	/// <summary>
	///		A delegate type for hooking up high score button notifications.
	/// </summary>
	public delegate void HighScoreButtonClickHandler(object sender, HighScoreButtonClickType clickType);
	//--------------------------------------------------------------------------

	/// <summary>
	///		Enum listing all types of high score button click events.
	/// </summary>
	public enum HighScoreButtonClickType
	{
		Backward,
		Forward
	}
	//--------------------------------------------------------------------------

	public class HighScorePanel : UserControl
	{
		/// <summary>
		/// Number of score rows and the length of labelScores, so valid SetScore indexes run from 0
		/// to 5.
		/// </summary>
		public const int ScoreCount = 6;
		//----------------------------------------------------------------------
        
		private const int BdrX = 8;
		private const int BdrY = 8;
        
		private Button buttonLeft, buttonRight;
		private Label labelTitle;
		private Label[] labelScores;
		//----------------------------------------------------------------------

		/// <summary>
		///		Called when a signed-up user clicks on the button and wants to be notified.
		/// </summary>
        private HighScoreButtonClickHandler highScoreButtonClick;
        /// <summary>
        /// The Synchronized accessors lock on the panel instance, so adding and removing handlers
        /// from different threads cannot overwrite each other's combined delegate.
        /// </summary>
        public event HighScoreButtonClickHandler HighScoreButtonClick {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                highScoreButtonClick = highScoreButtonClick + value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                highScoreButtonClick = highScoreButtonClick - value;
            }
        }

		/// <summary>
		/// Shown in the title until SetTitle replaces it.
		/// </summary>
		private string highScoreTitleText = "Title Text";

		/// <summary>
		///		Initializes a new highscore panel control.
		/// </summary>
		public HighScorePanel()
		{
			// UI defaults (initial)
			Size = new Size(240, 240);
			BackColor = Color.Black;
            
			// auto size parameters
			int cw = ClientSize.Width;
			int ch = ClientSize.Height;
			int bw = 32;
			int bh = 32;
            
			// fonts and colors
			Font titleFont	= new Font(base.Font.Name, 14, FontStyle.Bold);
			Font headFont	= new Font(base.Font.Name, 12, FontStyle.Underline);
			Font dataFont	= new Font(base.Font.Name, 12, FontStyle.Regular);

			Color backColorTitle	= Color.Black;
			Color textColorTitle	= Color.Silver;
			Color backColorBtn	= Color.Silver;
			Color textColorBtn	= Color.Black;
			Color backColorLC	= Color.Black;
			Color foreColorLC	= Color.CornflowerBlue;
            
			// the 'Best Time Left' button
			this.buttonLeft				= new Button();
			this.buttonLeft.Size		= new Size(bw, bh);
			this.buttonLeft.Location	= new Point(BdrX, BdrY);
			this.buttonLeft.Text		= "<";
			this.buttonLeft.Font		= titleFont;
			this.buttonLeft.BackColor	= backColorBtn;
			this.buttonLeft.ForeColor	= textColorBtn;
			this.buttonLeft.Anchor		= AnchorStyles.Top | AnchorStyles.Left;
            
			this.buttonLeft.Click += new System.EventHandler(this.HighScoresButton_Click);
			this.buttonLeft.Parent = this;
            
			// the 'Best Time Right' button
			this.buttonRight			= new Button();
			this.buttonRight.Size		= new Size(bw, bh);
			// Places the right button BdrX in from the right edge: for a 240-wide client, x = 240
			// - 32 - 8 = 200.
			this.buttonRight.Location	= new Point(cw-bw-BdrX, BdrY);
			this.buttonRight.Text		= ">";
			this.buttonRight.Font		= titleFont;
			this.buttonRight.BackColor	= backColorBtn;
			this.buttonRight.ForeColor	= textColorBtn;
			this.buttonRight.Anchor		= AnchorStyles.Top | AnchorStyles.Right;
            
			this.buttonRight.Click += new System.EventHandler(this.HighScoresButton_Click);
			this.buttonRight.Parent = this;

			// the 'Title' label
			this.labelTitle				= new Label();
			// The title fills the gap between the buttons with BdrX of space on each side: it
			// starts at 32 + 16 = 48, is 240 - 64 - 32 = 144 wide, and ends at 192, which is 8
			// short of the right button at 200.
			this.labelTitle.Size		= new Size(cw-2*bw-4*BdrX, bh);
			this.labelTitle.Location	= new Point(bw+2*BdrX, BdrY);
			this.labelTitle.Text		= this.highScoreTitleText;
			this.labelTitle.TextAlign	= ContentAlignment.TopCenter;
			this.labelTitle.Font		= titleFont;
			this.labelTitle.BackColor	= backColorTitle;
			this.labelTitle.ForeColor	= textColorTitle;
			this.labelTitle.Anchor		= AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labelTitle.Parent = this;

			// variable text size
			this.labelScores = new Label[ScoreCount];

			// layout all score labels
			for (int i=0;i<ScoreCount;i++)
			{
				// the 'High Score' label
				this.labelScores[i]				= new Label();
				this.labelScores[i].Text		= string.Format("{0}. High Score", i+1);
				this.labelScores[i].TextAlign	= ContentAlignment.TopCenter;
				// Row 0 gets the underlined heading font and the other rows get the regular one.
				this.labelScores[i].Font		= i==0 ? headFont : dataFont;
				this.labelScores[i].BackColor	= backColorLC; 
				this.labelScores[i].ForeColor	= foreColorLC;
				this.labelScores[i].Parent = this;
			}

			// auto-size the control
			PositionControls();
		}
		
		private void PositionControls()
		{
			// Suspends layout so that the six size and location changes are applied together when
			// ResumeLayout runs.
			this.SuspendLayout();
            
			// auto size parameters
			int cw = ClientSize.Width, ch = ClientSize.Height;

			int cmw = cw - 2*BdrX;// client max width
			int soh = 20;// score control height
			int scoreTop = this.labelTitle.Bottom + BdrY;// first score control y
			// Shares the height left below the title equally among the rows: with scoreTop = 8 +
			// 32 + 8 = 48 and ch = 240, the gap is 192 / 6 - 20 = 12, so rows start at 48, 80, 112
			// and so on. If the panel is shorter than six 20-pixel rows, the gap becomes negative
			// and the rows overlap.
			int rowGap = ((ch - scoreTop)/ScoreCount)-soh;

			// position all labels
			for (int i=0;i<ScoreCount;i++)
			{
				labelScores[i].Size = new Size(cmw, soh);
				labelScores[i].Location = new Point(BdrX, scoreTop+(soh+rowGap)*i);
			}

			this.ResumeLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
            
			// Setting Size in the constructor can raise a resize before the child labels exist, so
			// layout waits until labelTitle has been created.
			if (this.labelTitle != null)
				PositionControls();
		}
        
		private void HighScoresButton_Click(object sender, EventArgs e)
		{
			// The sender identifies which button was clicked. Any other sender raises nothing.
			if (sender == this.buttonLeft)
			{
				// raise event
				if (highScoreButtonClick != null)
					highScoreButtonClick(this, HighScoreButtonClickType.Backward);
			}
			else if (sender == this.buttonRight)
			{
				// raise event
				if (highScoreButtonClick != null)
					highScoreButtonClick(this, HighScoreButtonClickType.Forward);
			}
		}

		public void SetTitle(string title)
		{
			this.labelTitle.Text = title;
		}

		public void SetScore(int index, string text)
		{
			// An index outside 0 to ScoreCount - 1 throws IndexOutOfRangeException.
			this.labelScores[index].Text = text;
		}
	}
}
