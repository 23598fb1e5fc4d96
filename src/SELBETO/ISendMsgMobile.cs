/*
 * Calls out to the mobile host: a common path and model XML, and hotspot video, audio, image and
 * link requests that return a bool. It also sends a not-found notice and quits.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 发送移动端消息抽象接口
    /// </summary>
    public interface ISendMsgMobile
    {

		string GetCommonPath ();

        string BookModelXML ();

        bool HotSpotVideo(string path,string content);

        bool HotSpotAudio(string path);

        bool HotSpotImage(string path,string content);

        bool HotLink(string linkURL);

        void NotFoundModelContent(string content);

        void UnityQuit();
    }
}
