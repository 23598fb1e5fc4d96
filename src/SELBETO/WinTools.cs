/*
 * Controls this application's Win32 window through user32 calls: finding its handle, minimising,
 * maximising and restoring, removing the frame, dragging, setting the title, and showing or hiding
 * the taskbar. Constructors store the handle in the static currentWindow, so every instance works
 * on the same window. The sized constructor also computes screenPostion, which SetNoFrameWindow
 * uses. WinType and IsMax record this class's own calls and polls rather than reading back the
 * window state.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SELBETO {
	public class WinTools {
		public IntPtr myWindowHandle;
		private const uint SWP_SHOWWINDOW = 0x00000040;       //显示窗口
		private const int GWL_STYLE = -16;                  //窗口参数 
		private const int WS_BORDER = 1;                    //窗口有边框 
		private const int WS_POPUP = 0x00800000;            //窗口无边框 
		private const int SW_SHOWMINIMIZED = 2;               //窗口最小化
		private const int SW_SHOWMAXIMIZED = 3;               //窗口最大化
		private const int SW_SHOWRESTORE = 1;                 //窗口恢复最小化
		private const int SW_HIDE = 0;                        //窗口隐藏
		private const int SW_RESTORE = 9;					  //窗口还原
		/// <summary>
		/// 窗口状态枚举
		/// </summary>
		public enum WinTypeEnum {
			MIN = 0,
			MAX,
			WIN, //原窗口
		}

		/// <summary>
		/// 当前窗口状态类型
		/// </summary>
		public WinTypeEnum WinType = WinTypeEnum.WIN;
		/// <summary>
		/// Starts as true, so the first request to show the taskbar is ignored.
		/// </summary>
		private bool curTaskBarState = true;
		private delegate bool EnumWindowsCallBack(IntPtr hwnd, IntPtr lParam);

		[DllImport("user32", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
		private static extern bool SetWindowTextW(IntPtr hwnd, string title);
		
		[DllImport("user32", EntryPoint = "EnumWindows")]
		private static extern int EnumWindows(EnumWindowsCallBack lpEnumFunc, IntPtr lParam);

		[DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
		private static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref IntPtr lpdwProcessId);
		
		[DllImport("user32.dll", EntryPoint = "ShowWindow")]
		public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
		
		[DllImport("user32.dll", EntryPoint = "ShowWindow")]
		public static extern int ShowWindow(int hwnd, int nCmdShow);
		
		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern int FindWindow(string lpClassName, string lpWindowName);
		
		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
		public static extern IntPtr GetForegroundWindow();
		
		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		public static extern IntPtr SetForegroundWindow(IntPtr hwnd);
		
		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		public static extern IntPtr SetWindowLong( IntPtr hwnd, int _nIndex, int dwNewLong );
		
		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		public static extern bool SetWindowPos( IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags );
		
		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		public static extern bool ReleaseCapture();
		
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam );
		
		[DllImport("user32.dll", EntryPoint = "SetCapture")]
		public static extern bool SetCapture(IntPtr hwnd);
		
		[DllImport("user32.dll", EntryPoint = "IsZoomed")]
		public static extern bool IsZoomed(IntPtr hWnd);
		
		/// <summary>
		///  windows 栈的回调函数
		/// </summary>
		/// <param name="hwnd">hwnd.</param>
		/// <param name="lParam">L param.</param>
		private bool EnumWindCallback(IntPtr hwnd, IntPtr lParam) {
			// Returning false stops EnumWindows. After enumeration the handle is the first window
			// owned by this process, or zero if none matched, because each non-matching window
			// resets it.
			IntPtr IntProcessID = IntPtr.Zero;
			GetWindowThreadProcessId(hwnd,ref IntProcessID);
			bool flag = false;
			if (IntProcessID == lParam) {
				myWindowHandle = hwnd;
				flag = false;
			} else {
				myWindowHandle = IntPtr.Zero;
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// 获取当前窗体的句柄
		/// </summary>
		/// <returns>The window.</returns>
		public IntPtr GetAppWindow() {
			// The process ID is passed through lParam so the callback can compare owners.
			IntPtr IntProcessID = (IntPtr)Process.GetCurrentProcess().Id;
			EnumWindows(new EnumWindowsCallBack(EnumWindCallback),IntProcessID);
			return myWindowHandle;
		}

		/// <summary>
		/// 设置窗口标题
		/// </summary>
		/// <param name="windowName">Window name.</param>
		public void SetWindowText(string windowName) {
			// Uses the static handle, so it requires a constructor to have run.
			SetWindowTextW(currentWindow,windowName);
		}

		private bool mIsMax;
		public bool IsMax {
			get {
				return mIsMax;
			}
		}

		/// <summary>
		/// 获取当前窗口状态
		/// </summary>
		public void GetWindowState(Action<bool> _state) {
			// Meant to be polled. The callback fires only when the zoomed state changes, and the
			// taskbar is hidden while the window is maximised.
			bool isMax = IsZoomed(currentWindow);
			if (mIsMax != isMax) {
				mIsMax = isMax;
				SetTaskBar(!isMax);
				_state?.Invoke(isMax);
			}
		}
		
		/// <summary>
		/// 当前窗体
		/// </summary>
		public static IntPtr currentWindow;
		private int winWidth;           //窗体的宽度
		private int winHeight;          //窗体的高度
		public Rect screenPostion;

		/// <summary>
		/// 初始化 windows 窗体方法
		/// </summary>
		/// <param name="_winWidth">窗体的宽度, 全屏传-1.</param>
		/// <param name="_winHeight">窗体的高度, 全屏传-1</param>
		public WinTools(int _winWidth,int _winHeight) {
			winWidth = _winWidth;
			winHeight = _winHeight;

			// Falls back to the foreground window when no window of this process was found.
			currentWindow = GetAppWindow();
			if (currentWindow == IntPtr.Zero) {
				currentWindow = GetForegroundWindow();
			}
			Init();
		}

		/// <summary>
		/// This constructor skips Init, so screenPostion stays an empty rect.
		/// </summary>
		public WinTools() {
			currentWindow = GetAppWindow();
			if (currentWindow == IntPtr.Zero) {
				currentWindow = GetForegroundWindow();
			}
		}

		private void Init() {
			Resolution[] resolutions = Screen.resolutions;
			// Centres the window on the last listed resolution. For example, 1920x1080 with a
			// 1280x720 window gives x 320 and y 180.
			screenPostion = new Rect((resolutions[resolutions.Length - 1].width - winWidth) / 2,(resolutions[resolutions.Length - 1].height - winHeight) / 2,winWidth,winHeight);
		}

		/// <summary>
		/// 最小化窗口
		/// </summary>
		public void SetMin() {
			ShowWindow(currentWindow,SW_SHOWMINIMIZED);
			WinType = WinTypeEnum.MIN;
		}

		/// <summary>
		/// 最大化窗口
		/// </summary>
		public void SetMax() {
			ShowWindow(currentWindow,SW_SHOWMAXIMIZED);
			WinType = WinTypeEnum.MAX;
		}

		/// <summary>
		/// 还原窗口
		/// </summary>
		public void SetRestore() {
			ShowWindow(currentWindow,SW_SHOWRESTORE);
			WinType = WinTypeEnum.WIN;
		}

		/// <summary>
		/// 设置任务栏是否显示
		/// </summary>
		public void SetTaskBar(bool active) {
			// Repeated requests for the current state make no call.
			if (curTaskBarState == active) return;
			if(active) {
				ShowWindow(FindWindow("Shell_TrayWnd",null),SW_RESTORE);
			} else {
				ShowWindow(FindWindow("Shell_TrayWnd",null),SW_HIDE);
			}
			curTaskBarState=active;
		}

		/// <summary>
		/// 设置窗口无边框
		/// </summary>
		public void SetNoFrame(Rect rect) {
			// Replaces the whole style with the popup style before resizing, so any border flags
			// are dropped.
			SetWindowLong(currentWindow,GWL_STYLE,WS_POPUP);
			SetWindowPos(currentWindow,0,(int)rect.x,(int)rect.y,(int)rect.width,(int)rect.height,SWP_SHOWWINDOW);
			WinType = WinTypeEnum.WIN;
		}

		/// <summary>
		/// 设置窗口为无边框窗口
		/// </summary>
		public void SetNoFrameWindow() {
			SetNoFrame(screenPostion);
		}

		/// <summary>
		/// 设置窗口大小
		/// </summary>
		public void SetWindowSize( ) {
		}

		/// <summary>
		/// 拖动窗体
		/// </summary>
		public void BegainDragWindow() {
			ReleaseCapture();
		}

		public void DragWindow() {
			ReleaseCapture();
			// The window is sent two fixed messages after mouse capture is released.
			SendMessage(currentWindow,0x112,0xF011,0);
			SendMessage(currentWindow,0x0202,0,0);
		}

		/// <summary>
		/// 窗体结束拖动
		/// </summary>
		public void EndDragWindow() {
			// Takes mouse capture back and reactivates the foreground window.
			SetCapture(currentWindow);
			SetForegroundWindow(GetForegroundWindow());
		}
	}
}
