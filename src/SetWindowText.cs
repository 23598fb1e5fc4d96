/*
 * Sets this process's window title to WindowName on Start. EnumWindows walks the top-level windows
 * and calls EnumWindCallback for each, passing the current process ID as lParam. The callback
 * stores the first window owned by this process in myWindowHandle and stops the walk, after which
 * SetWindowTextW renames that window. These user32 calls exist only on Windows.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;//引用命名空间
using UnityEngine;

public class SetWindowText : MonoBehaviour
{
   //声明API函数
    [DllImport("user32", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
    private static extern bool SetWindowTextW(IntPtr hwnd, string title);//设置标题
    //枚举窗体
    [DllImport("user32", EntryPoint = "EnumWindows")]
    private static extern int EnumWindows(EnumWindowsCallBack lpEnumFunc, IntPtr lParam);//定义一个对应的回调委托
    private delegate bool EnumWindowsCallBack(IntPtr hwnd, IntPtr lParam);
    [DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
    private static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref IntPtr lpdwProcessId);//获取线程进程ID

    public string WindowName = "解剖3D播放器";
    IntPtr myWindowHandle;

    public void Start()
    {   
        IntPtr _intPtr = (IntPtr)Process.GetCurrentProcess().Id;//获取当前进程，就是这个程序的进程
        EnumWindows(new EnumWindowsCallBack(EnumWindCallback),_intPtr);//取窗体句柄  
        SetWindowTextW(myWindowHandle, WindowName);//设置标题
    }
    //这个回调函数中可以写处理每个句柄的代码
    private bool EnumWindCallback(IntPtr hwnd, IntPtr lParam)
    {
        IntPtr _intPtr = IntPtr.Zero;    //声明一个临时进程ID变量
        GetWindowThreadProcessId(hwnd, ref _intPtr);//并将此函数返回值（进程ID）存储到刚声明的临时变量中
        // GetWindowThreadProcessId has written the owning process ID into _intPtr; on a match,
        // returning false stops EnumWindows.
        if (_intPtr == lParam)    //如果，如果句柄的进程ID号等于窗体的进程ID，则找到了目标窗体
        {
            myWindowHandle = hwnd;//保存句柄
            return false;
        }
        // Returning true moves on to the next window; if no window matches, myWindowHandle stays
        // IntPtr.Zero.
        return true;
    }
}
