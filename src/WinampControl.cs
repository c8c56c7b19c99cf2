/*
 * Drives a running media player from COM clients by finding its main window by class name and
 * sending it Windows messages. The transport methods post menu command IDs through WM_COMMAND,
 * while volume and position use WM_USER messages that carry a value in wParam and a request code
 * in lParam. Each call looks the window up again, so no handle or other state is kept between
 * calls. Position is exchanged with callers on a 0–255 scale.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace WinampX
{

	/// <summary>
	/// No class interface is generated for COM, so clients reach the public methods through late
	/// binding under this ProgId.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C13EFECD-C2FE-4503-BB55-F3A6C63D4D54")]
	[ProgId("WinampX.WinampControl")]
	public class WinampControl {

		/// <summary>
		/// FindWindow matches this window class with any title, since null is passed as the window
		/// name.
		/// </summary>
		private const string WINAMP = "Winamp v1.x";

		private const int WM_COMMAND = 0x0111;
		private const int WM_USER = 0x0400;

		/// <summary>
		/// Sent as the WM_COMMAND wParam, as if the matching menu item had been chosen.
		/// </summary>
		private const int WA_PREVTRACK =	40044;
		private const int WA_PLAY =		40045;
		private const int WA_PAUSE =		40046;
		private const int WA_STOP =		40047;
		private const int WA_NEXTTRACK =	40048;

		/// <summary>
		/// Sent in lParam with WM_USER, while wParam carries the argument.
		/// </summary>
		private const int IPC_GETOUTPUTTIME =	105;
		private const int IPC_JUMPTOTIME =	106;
		private const int IPC_SETVOLUME =	122;
		
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr FindWindow(
			[MarshalAs(UnmanagedType.LPTStr)] string lpClassName,
			[MarshalAs(UnmanagedType.LPTStr)] string lpWindowName);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern int SendMessageA(IntPtr hWnd, int wMsg, int wParam, uint lParam);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpString, int cch);

		////
		// Controls
		////

		//// Prev
		public bool Prev() {
			// A zero handle means no such window exists, so the method returns false and sends
			// nothing.
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return false;
			else SendMessageA(win, WM_COMMAND, WA_PREVTRACK, 0);
			return true;
		}

		//// Play
		public bool Play() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return false;
			else SendMessageA(win, WM_COMMAND, WA_PLAY, 0);
			return true;
		}

		//// Pause
		public bool Pause() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return false;
			else SendMessageA(win, WM_COMMAND, WA_PAUSE, 0);
			return true;
		}

		//// Stop
		public bool Stop() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return false;
			else SendMessageA(win, WM_COMMAND, WA_STOP, 0);
			return true;
		}

		//// Next
		public bool Next() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return false;
			else SendMessageA(win, WM_COMMAND, WA_NEXTTRACK, 0);
			return true;
		}

		////
		// Status
		////

		//// GetTitle
		public string GetTitle() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return "Click to run Winamp";
			StringBuilder title = new StringBuilder(1000);
			int l = GetWindowText(win, title, title.Capacity);
			// GetWindowText returns the number of characters copied, so a result of 0 covers both
			// an empty title and a failed call.
			if (l <= 0 || l > title.Capacity) return "  Not playing";
			// The title is HTML-encoded, so callers can place it straight into markup.
			return HttpUtility.HtmlEncode(title.ToString(0, l));
		}

		//// GetVolume
		public int GetVolume() {
			IntPtr win = FindWindow(WINAMP, null);
			if (win.Equals(IntPtr.Zero)) return 0;
			return SendMessageA(win, WM_USER, -666, IPC_SETVOLUME);
		}

		//// SetVolume
		public void SetVolume(int volume) {
			IntPtr win = FindWindow(WINAMP, null);
			SendMessageA(win, WM_USER, volume, IPC_SETVOLUME);
		}

		//// GetPos
		public int GetPos() {
			IntPtr win = FindWindow(WINAMP, null);
			int msTotal = SendMessageA(win, WM_USER, 1, IPC_GETOUTPUTTIME);
			// The output-time message is sent twice: wParam 1 gives the total and wParam 0 gives
			// the position, which is divided by 1000.
			int sPos = SendMessageA(win, WM_USER, 0, IPC_GETOUTPUTTIME) / 1000;
			// Scales the ratio to 0–255; for example, sPos 60 and msTotal 240 give 0.25 × 255,
			// which truncates to 63.
			if (msTotal > 0 && sPos >= 0 && sPos <= msTotal)
				return (int) (((float) sPos / msTotal) * 255);
			else return 0;
		}

		//// SetPos
		public void SetPos(int pos) {
			IntPtr win = FindWindow(WINAMP, null);
			int msTotal = SendMessageA(win, WM_USER, 1, IPC_GETOUTPUTTIME);
			if (msTotal < 0) return; // Not playing
			// Maps 0–255 back to a jump target; for example, pos 128 with msTotal 240 gives 120.47
			// × 1000, which truncates to 120470.
			SendMessageA(win, WM_USER, (int) (((float) pos * msTotal / 255)*1000), IPC_JUMPTOTIME);
		}

	}

}
