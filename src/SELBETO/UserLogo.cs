/*
 * Fills the attached TextMesh with a tiled watermark: 20 lines that alternate between four copies
 * of the logo text and ten copies of the user name, separated by wide indents. The TextMesh and
 * the last name are static, so the most recently awakened component receives the text and repeated
 * calls with the same name are skipped.
 */
using UnityEngine;

namespace SELBETO
{
    public class UserLogo : MonoBehaviour
    {

        const string LogoName = "示例数字媒体有限公司";
        /// <summary>
        /// Three full-width spaces used as the gap between repeated entries.
        /// </summary>
        const string RetractChar = "　　　";
        static TextMesh textM;
        static string lastUserName;
        // Use this for initialization
        private void Awake()
        {
            // Resetting lastUserName makes the next call redraw even when the name is the same as
            // before.
            textM = this.GetComponent<TextMesh>();
            lastUserName = null;
        }
        /// <summary>
        /// 设置 TextMesh
        /// </summary>
        /// <param name="userName"></param>
        public static void SetTextMesh(string userName)
        {
            // Nothing happens before Awake has found a TextMesh, or when the name is unchanged.
            if (textM == null || lastUserName == userName) {
                return;
            }
            lastUserName = userName;
            string textContent = null;
            string rightStr = LogoName + RetractChar;
            string userNameStr = userName + RetractChar;
            string logoStr = null,userStr=null;
            // Three copies with a gap plus one final copy give four logo entries per line; the
            // name loop below likewise gives ten.
            for (int i = 0; i < 3; i++) {
                logoStr += rightStr;
            }
            logoStr += LogoName;
            userStr = null;
            for (int i = 0; i < 9; i++)
            {
                userStr += userNameStr;
            }
            userStr += userName;
            for (int i = 0; i < 20; i++) {
                if (i % 2 == 0)
                {
                    textContent += logoStr;
                }
                else {
                    textContent += userStr;
                }
                textContent += "\n";
            }
            textM.text = textContent;
        }

    }
}
