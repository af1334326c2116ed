/*
 * Shows a borderless topmost pop-up at the bottom right of the primary screen. Pop-ups stack
 * upward through the parent's shared countPopup, which rises on load and falls on close, so a new
 * one sits above those still open. A timer closes the pop-up after its timeout. Clicking the link
 * hands it to the parent before closing, and the second constructor fills the text from the child
 * windows of a platform window.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Drarolor
{
	/// <summary>
	/// A pop-up message at the bottom right of the screen, above the pop-ups already open. It
	/// closes after its timeout in seconds, or when its link is clicked.
	/// </summary>
	public class Popup : Form
	{
		private readonly Tray1C parent;
		private readonly Label labelZagolovok = new Label { Dock = DockStyle.Top, Height = 20, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
		private readonly Label labelMessage = new Label { Dock = DockStyle.Fill };
		private readonly LinkLabel linkLabel = new LinkLabel { Dock = DockStyle.Bottom, Height = 20, Visible = false };
		private readonly Timer timer = new Timer();
		private string link;

		public Popup(Tray1C parent, int timeout)
		{
			this.parent = parent;
			FormBorderStyle = FormBorderStyle.None;
			TopMost = true;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Size = new Size(300, 100);
			BackColor = SystemColors.Info;
			// The Fill label is added first, so it is docked last and takes only the space left
			// between the top and bottom labels.
			Controls.AddRange(new Control[] { labelMessage, linkLabel, labelZagolovok });
			linkLabel.LinkClicked += (sender, e) =>
			{
				parent.MessageTo1C("Ссылка", Link);
				Close();
			};
			// The timeout is given in seconds; for example, 5 becomes 5000 ms.
			timer.Interval = timeout * 1000;
			timer.Tick += (sender, e) => Close();
		}

		//Всплывающее окно с текстом элементов окна w; openOnClick - щелчок по нему открывает главное окно
		public Popup(Tray1C parent, int timeout, window w, bool openOnClick) : this(parent, timeout)
		{
			StringBuilder text = new StringBuilder();
			foreach (IntPtr h in Tray1C.GetHandles(w.Handle))
			{
				// One extra character leaves room for the terminating null that GetWindowText
				// writes.
				StringBuilder itemText = new StringBuilder(winapi.GetWindowTextLength(h) + 1);
				winapi.GetWindowText(h, itemText, itemText.Capacity);
				text.AppendLine(itemText.ToString());
			}
			TextMessage = text.ToString();
			if (openOnClick)
			{
				EventHandler open = (sender, e) =>
				{
					parent.OpenWindow();
					Close();
				};
				Click += open;
				labelZagolovok.Click += open;
				labelMessage.Click += open;
			}
		}

		public string TextZagolovok
		{
			get { return labelZagolovok.Text; }
			set { labelZagolovok.Text = value; }
		}

		public string TextMessage
		{
			get { return labelMessage.Text; }
			set { labelMessage.Text = value; }
		}

		//Ссылка показывается, только если она не пустая
		public string Link
		{
			get { return link; }
			set
			{
				link = value;
				linkLabel.Text = value;
				linkLabel.Visible = !string.IsNullOrEmpty(value);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			// With countPopup at 0 the pop-up sits 100 pixels above the bottom of the working
			// area; at 1 it sits 200 pixels above.
			Location = new Point(area.Right - Width, area.Bottom - Height * (parent.countPopup + 1));
			parent.countPopup++;
			timer.Start();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Stop();
			// Lowering the count frees a slot, so the next pop-up opens lower.
			parent.countPopup--;
			base.OnFormClosed(e);
		}
	}
}
