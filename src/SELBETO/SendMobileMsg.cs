/*
 * Calls Java methods by name on the current Unity Android activity, with zero, one or two
 * arguments and an optional typed return value, and defines the method-name constants callers
 * pass. The public SendMsgToMobile overloads log each call and forward it to the private SendMsg
 * helpers. Status-bar flags go through a static field because the window change has to run on the
 * Android UI thread through runOnUiThread.
 */
using UnityEngine;

namespace SELBETO
{
    public class SendMobileMsg
    {

        #region 移动端具体方法
        /// <summary>
        /// 获取资源路径
        /// </summary>
        public const string getCommonPath = "GetCommonPath";
        /// <summary>
        /// 获取书籍模型信息xml
        /// </summary>
        public const string bookModelXML = "BookModelXML";
        //获取从移动端传递过来的信息
        //0：AR   1:VR
        public const string getSceneType = "GetSceneType";

        /// <summary>
        /// 播放热点中的视频资料
        /// </summary>
        public const string hotSpotVideo = "HotSpotVideo";
        /// <summary>
        /// 播放热点中的音频资料
        /// </summary>
        public const string hotSpotAudio = "HotSpotAudio";
        /// <summary>
        /// 播放热点中的图片资料
        /// </summary>
        public const string hotSpotImage = "HotSpotImage";
        /// <summary>
        ///  加载热点链接相关网页
        /// </summary>
        public const string hotLink = "HotLink";
        /// <summary>
        /// 热点不存在
        /// </summary>
        public const string notFoundModelContent = "NotFoundModelContent";

        /// <summary>
        /// unity 退出
        /// </summary>
        public const string unityQuit = "UnityQuit";

        #endregion





        #region 状态栏显示和隐藏
        //隐藏
        //View.SYSTEM_UI_FLAG_FULLSCREEN;
        //显示
        //View.SYSTEM_UI_FLAG_VISIBLE
        static int newStatusBarValue;
        #endregion

        #region 向移动端发送消息
        /// <summary>
        /// 向移动端发送信息
        /// </summary>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <param name="funcName">调用方法名</param>
        /// <param name="parm1">参数1</param>
        /// <param name="parm2">参数2</param>
        /// <returns></returns>
        private static object SendMsg<T>(string funcName, object parm1 = null, object parm2 = null)
        {
            // The call shape follows which arguments are non-null; a null parm1 with a non-null
            // parm2 matches no branch, so null is returned.
            object returnValue = null;
            using (AndroidJavaClass aj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // currentActivity is the static field on UnityPlayer that holds the running
                // activity.
                AndroidJavaObject aj1 = aj.GetStatic<AndroidJavaObject>("currentActivity");
                #region 有参数   有返回值
                if (parm1 != null && parm2 == null)
                {
                    // The Java result comes back boxed as T; a bool result is never null, so a
                    // null seen by callers means no branch ran.
                    returnValue = aj1.Call<T>(funcName, parm1);
                    return returnValue;
                }
                if (parm1 != null && parm2 != null)
                {
                    returnValue = aj1.Call<T>(funcName, parm1, parm2);
                    return returnValue;
                }
                #endregion

                #region 无参数 有返回值
                if (parm1 == null && parm2 == null)
                {
                    returnValue = aj1.Call<T>(funcName);
                    return returnValue;
                }
                #endregion
            }
            return returnValue;
        }

        /// <summary>
        /// 向移动端发送信息
        /// </summary>
        /// <param name="funcName">调用方法名</param>
        /// <param name="parm1">参数1</param>
        /// <param name="parm2">参数2</param>
        /// <returns></returns>
        private static void SendMsg(string funcName, object parm1 = null, object parm2 = null)
        {
            // Uses the same dispatch as the generic helper; the public wrapper passes only parm1,
            // so only the zero- and one-argument calls occur from it.
            using (AndroidJavaClass aj = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject aj1 = aj.GetStatic<AndroidJavaObject>("currentActivity");
                if (parm1 != null && parm2 == null)
                {
                    aj1.Call(funcName, parm1);
                    return;
                }
                if (parm1 != null && parm2 != null)
                {
                    aj1.Call(funcName, parm1,parm2);
                    return;
                }
                if (parm1 == null && parm2 == null)
                {
                    aj1.Call(funcName);
                    return;
                }
            }
        }
        #endregion


        #region 设置状态栏
        //value View.SYSTEM_UI_FLAG_FULLSCREEN 隐藏  
        /// <summary>
        /// 设置状态栏
        /// </summary>
        /// <param name="value">
        /// View.SYSTEM_UI_FLAG_FULLSCREEN; 全屏
        /// View.SYSTEM_UI_FLAG_VISIBLE 显示
        /// </param>
        private static void setStatusBarValue(int value)
        {
            // The value is stored before the runnable is queued, so the UI thread uses whatever
            // was stored last when it runs.
            newStatusBarValue = value;
            using (AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity"))
            {
                unityActivity.Call ("runOnUiThread", new AndroidJavaRunnable (setStatusBarValueInThread));
            }
        }
        //设置状态栏
        private static void setStatusBarValueInThread()
        {
            using (AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity"))
            using (AndroidJavaObject parameter = unityActivity.Call<AndroidJavaObject> ("getWindow"))
            {
                // The value is passed as both flags and mask, so only those bits change on the
                // window.
                parameter.Call("setFlags", newStatusBarValue, newStatusBarValue);
            }
        }
        #endregion

        /// <summary>
        /// 调用移动端的方法（有返回值）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="funcName"></param>
        /// <param name="parm1"></param>
        /// <param name="parm2"></param>
        /// <returns></returns>
        public static object SendMsgToMobile<T>(string funcName, object parm1 = null, object parm2 = null)
        {
            // Logging only; parm2 appears in the log only when parm1 is non-null.
            if (parm1 != null)
            {
                Debug.LogFormat("<T>调用移动端方法:{0},参数1：{1},参数2：{2}", funcName, parm1, parm2);
            }
            else {
                Debug.LogFormat("<T>调用移动端方法:{0}", funcName);

            }
            // Callers cast the returned object to T themselves.
            return SendMsg<T>(funcName, parm1, parm2);
        }
        /// <summary>
        /// 调用移动端的方法（无返回值）
        /// </summary>
        /// <param name="funcName"></param>
        /// <param name="parm"></param>

        /// 
        public static void SendMsgToMobile(string funcName, object parm = null)
        {
            Debug.LogFormat("调用移动端方法:{0},参数:{1}", funcName, parm);
            SendMsg(funcName, parm);
        }

        /// <summary>
        /// 设置状态栏
        /// </summary>
        /// <param name="_value">
        /// View.SYSTEM_UI_FLAG_FULLSCREEN
        /// </param>
        public static void SetAndroidStatusBar(int _value)
        {
            setStatusBarValue(_value);
        }
    }
}
